using GALLANIX.Localization;
using UnityEngine;

/// <summary>
/// Sets up input sources per platform at startup and holds the supported data model version and the
/// font used by the creator.
/// </summary>
public class AppLogic : Singleton<AppLogic>
{
    private bool tabletOrPhoneBuild = true;
    /// <summary>
    /// Newest data model version this build reads. CanPlayThisDatamodel accepts any version up to
    /// it, and LoadSceneFromDataModel rewrites a loaded model's Version to it.
    /// </summary>
    private readonly short dataModelVersionNumber = 4;
    public Font DefaultFont;
    private Font creatorFont;
    private bool creatorFontSet = false;

    private void Awake()
    {
        initPlatformControls();
    }

    private void initPlatformControls()
    {
        // Each branch sets all three input sources explicitly. Windows is the only known platform
        // that listens to keyboard, mouse and touch at once.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            print("Platform iOs or Android");
            tabletOrPhoneBuild = true;
            Singleton<InputHandler>.Instance.SetListenToKeyboard(false);
            Singleton<InputHandler>.Instance.SetListenToMouse(false);
            Singleton<InputHandler>.Instance.SetListenToTouch(true);
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            print("Platform OSX");
            tabletOrPhoneBuild = false;
            Singleton<InputHandler>.Instance.SetListenToKeyboard(true);
            Singleton<InputHandler>.Instance.SetListenToMouse(true);
            Singleton<InputHandler>.Instance.SetListenToTouch(false);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            print("Platform Windows");
            tabletOrPhoneBuild = false;
            Singleton<InputHandler>.Instance.SetListenToKeyboard(true);
            Singleton<InputHandler>.Instance.SetListenToMouse(true);
            Singleton<InputHandler>.Instance.SetListenToTouch(true);
        }
        else
        {
            // An unlisted platform counts as a tablet or phone build but still gets every input
            // source switched on.
            Debug.LogError(Application.platform.ToString() + " <- Achtung, diese Platform wurde nicht berücksichtigt");
            tabletOrPhoneBuild = true;
            Singleton<InputHandler>.Instance.SetListenToKeyboard(true);
            Singleton<InputHandler>.Instance.SetListenToMouse(true);
            Singleton<InputHandler>.Instance.SetListenToTouch(true);
        }
    }

    /// <summary>
    /// Latin-script tags take DefaultFont. zh_CN and ru load the OS font "PingFang SC" only on iOS
    /// and macOS; on any other platform creatorFontSet ends false and no font is applied.
    /// </summary>
    public void InitCreatorFont(LanguageTag par) {
        creatorFontSet = true;
        switch (par) {
            case LanguageTag.sk:
            case LanguageTag.de:
            case LanguageTag.fr:
            case LanguageTag.no:
            case LanguageTag.sv:
            case LanguageTag.fi:
            case LanguageTag.cs:
            case LanguageTag.lv:
            case LanguageTag.en_US:
                if (DefaultFont != null) {
                    creatorFont = DefaultFont;
                    creatorFontSet = true;
                }
                else {
                    Debug.LogError("Default font is not set!");
                }
                break;
            case LanguageTag.zh_CN:
            case LanguageTag.ru:
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    creatorFont = Font.CreateDynamicFontFromOSFont("PingFang SC",1);
                }
                else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    creatorFont = Font.CreateDynamicFontFromOSFont("PingFang SC", 1);
                }
                else
                {
                    Debug.LogError(Application.platform.ToString() + " <- Achtung keine Font geladen, diese Platform wurde noch nicht berücksichtigt!");
                    creatorFontSet = false;
                }
                break;
        }

        // Applies the chosen font to this object and all of its children.
        if (creatorFontSet)
        {
            FontSetter fontSetter = new FontSetter();
            fontSetter.LoadFontOnThisAndItsChildren(creatorFont,this.transform, false);
        }
    }

    public bool GetTabletOrPhoneBuild()
    {
        return this.tabletOrPhoneBuild;
    }

    public short GetDataModelVersionNumber()
    {
        return this.dataModelVersionNumber;
    }

    /// <summary>
    /// Returns null and logs until InitCreatorFont has set a font.
    /// </summary>
    public Font GetCreatorFont() {
        if (this.creatorFontSet) {
            return this.creatorFont;
        }
        else {
            Debug.LogError("ERROR: Font was not set yet");
            return null;
        }
    }
}
