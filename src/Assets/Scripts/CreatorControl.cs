using GALLANIX.Localization;
using System;
using System.Collections;
using System.IO;
using UnityEngine;


/// <summary>
/// Switches the creator between object editing, player, video and off states. The public flags are
/// inspector settings, read once on the first Update.
/// </summary>
public class CreatorControl : Singleton<CreatorControl>
{
    public bool StartWithCreator = true;
    public bool CreatorOverPlayer = true;
    public bool MobileVersion = true;
    public Sportmode SportSelected;
    public bool AndActivateVideoCreator = false;
    private bool audioRecorderOn = true;
    //Attribute
    private DataManager dataManager;
    private SpielfeldLogik spielfeldScript;
    private LanguageSetter langSetter;
    private Texture2D tex;
    private Texture2D finalTex;
    private Camera tacticCam;
    private bool firstUpdate = false;
    private TELTALIA.IHCVApplication _applicationSettings;
    private bool fileCanBeEdited = false;
    public Action<CreatorState> OnExitFunction;

    private void Awake()
    {
        // Order matters here: dataManager needs spielfeldScript, and the TaktikKamera,
        // SpielfeldLogik and timeline singletons must already exist.
        this.tacticCam = Singleton<TaktikKamera>.Instance.GetComponent<Camera>();
        this.spielfeldScript = Singleton<SpielfeldLogik>.Instance;
        this.dataManager = new DataManager(spielfeldScript);
        this.langSetter = this.transform.GetComponent<LanguageSetter>();
        Singleton<PlayAnimationLogic>.Instance.SetupTimeLineGUIReferences();
        Singleton<PlayVideoLogic>.Instance.SetupTimeLineGUIReferences();
        // Applies the sport chosen in the inspector before the first frame.
        this.SetActivateForSport(this.SportSelected);
    }

    private void Start()
    {
        // audioRecorderOn starts true and nothing in this class changes it.
        if (audioRecorderOn)
        {
            Singleton<AudioComment>.Instance.Init();
        }        
    }

    public void InitDefaultCreatorStart()
    {
        spielfeldScript.NewDatamodel();

        // The two default goals mirror each other across x = 0 at ±26.69, rotated -90 and 90. Each
        // one is added to the data model before GoalLaden places it.
        Goal_DataModel tor1 = new Goal_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteGoalID, -26.69f, 0, -90);
        spielfeldScript.GetSpielfeldDM().AddNewGoal(tor1);
        spielfeldScript.GoalLaden(tor1);


        Goal_DataModel tor2 = new Goal_DataModel(spielfeldScript.GetSpielfeldDM().NaechsteGoalID, 26.69f, 0, 90);
        spielfeldScript.GetSpielfeldDM().AddNewGoal(tor2);
        spielfeldScript.GoalLaden(tor2);

    }

    public void InitDefaultVideoCreatorDM()
    {
        spielfeldScript.NewDatamodel();
    }

    public void SetLogoOnIce(byte[] parLogo) {

        if (parLogo != null)
        {
            // The 100x100 size is only a starting value; LoadImage resizes the texture to the
            // decoded image. Passing true drops the CPU-side copy after upload.
            Texture2D parLogoImage = new Texture2D(100, 100);
            parLogoImage.LoadImage(parLogo, true);
            Singleton<CreatorGUI>.Instance.Logo.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", parLogoImage);
            Singleton<CreatorGUI>.Instance.Logo.GetComponent<MeshRenderer>().enabled = true;
        }
        else {
            // A null logo hides the logo renderer and leaves its previous texture in place.
            Singleton<CreatorGUI>.Instance.Logo.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    public void SetActivateForSport(Sportmode par) {
        this.SportSelected = par;
        // Every sport and floor is switched off first, so exactly one pair ends up active.
        // Eishockey and Ringette share the Ice floor, and Inline uses Rubber. An unhandled sport
        // leaves all of them off. Each Find path must exist in the hierarchy, or the call throws.
        this.transform.Find("StadionAlles/Sports/Eishockey").gameObject.SetActive(false);
        this.transform.Find("StadionAlles/Sports/Inline").gameObject.SetActive(false);
        this.transform.Find("StadionAlles/Sports/Ringette").gameObject.SetActive(false);
        this.transform.Find("StadionAlles/Floors/Ice").gameObject.SetActive(false);
        this.transform.Find("StadionAlles/Floors/Rubber").gameObject.SetActive(false);
        switch (this.SportSelected)
        {
            case (Sportmode.EISHOCKEY):
                this.transform.Find("StadionAlles/Sports/Eishockey").gameObject.SetActive(true);
                this.transform.Find("StadionAlles/Floors/Ice").gameObject.SetActive(true);
                break;
            case (Sportmode.INLINE):
                this.transform.Find("StadionAlles/Sports/Inline").gameObject.SetActive(true);
                this.transform.Find("StadionAlles/Floors/Rubber").gameObject.SetActive(true);
                break;
            case (Sportmode.RINGETTE):
                this.transform.Find("StadionAlles/Sports/Ringette").gameObject.SetActive(true);
                this.transform.Find("StadionAlles/Floors/Ice").gameObject.SetActive(true);
                break;
            default:
                print("activate new sport here");
                break;
        }

    }


    private void Update()
    {
        // Runs only on the first frame, after every Start has run. Setting firstUpdate afterwards
        // makes sure the start logic never repeats.
        if (firstUpdate == false)
        {
            if (StartWithCreator)
            {
                if (this.AndActivateVideoCreator)
                {
                    testVideoCreatorStart();
                }
                else
                {
                    testCreatorStart();
                }
                
            }
            else
            {
                StopCreator();
            }

            firstUpdate = true;
        }

    }

    public Spielfeld_DataModel GetSpielfeld_DataModel()
    {
        return this.spielfeldScript.GetSpielfeldDM();
    }

    public void GetTexture(Action<Texture2D> onFinish) {
        // Asynchronous: onFinish receives the cropped texture only after the frame has finished
        // rendering.
        StartCoroutine(CamPixelsToTex(onFinish));
    }

    private void testCreatorStart()
    {
        Singleton<InputHandler>.Instance.SetOn(true);
        // English is hard-coded here. The translation is loaded before any GUI state is activated,
        // so the creator font has already been set.
        GALLANIX.Localization.Localizator localator = new GALLANIX.Localization.Localizator(@"Localization/KeyTranslations", @"Localization/TextTranslations", "");
        localator.LoadTranslation(GALLANIX.Localization.LanguageTag.en_US);     //test
        UpdateTranslation(localator);


        if (MobileVersion == false)
        {
            if (CreatorOverPlayer)
            {
                Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.OBJECT_CREATOR, "", false, CameraSetting.DEFAULT);
                InitDefaultCreatorStart(); //TestWerte erstellen
                // Record clones the data model. Taking this first snapshot after the default goals
                // exist means the snapshot contains them.
                spielfeldScript.GetAufnahmen().MakeNewRecord(new Record(RecordType.DEFAULT_START, -1, spielfeldScript.GetSpielfeldDM()));
            }
            else
            {
                Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.PLAYER, "Test Drill Name", false, CameraSetting.DEFAULT);
            }
        }
        else
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.MOBILE_PLAYER, "Test Drill Name", false, CameraSetting.MOBILE_LANDSCAPE);
        }

    }

    private void testVideoCreatorStart() {
        Singleton<InputHandler>.Instance.SetOn(true);
        GALLANIX.Localization.Localizator localator = new GALLANIX.Localization.Localizator(@"Localization/KeyTranslations", @"Localization/TextTranslations", "");
        localator.LoadTranslation(GALLANIX.Localization.LanguageTag.en_US);     //test
        UpdateTranslation(localator);

        Singleton<VideoCreatorPlayer>.Instance.LoadVideoForTesting();
        if (CreatorOverPlayer)
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.VIDEO_OBJECTS, "", false, CameraSetting.VIDEO_CREATOR);
            InitDefaultVideoCreatorDM(); //TestWerte erstellen
            spielfeldScript.GetAufnahmen().MakeNewRecord(new Record(RecordType.DEFAULT_START, -1, spielfeldScript.GetSpielfeldDM()));
        }
        else
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.VIDEO_PLAYER, "", false, CameraSetting.VIDEO_PLAYER);
        }
    }

    public void UpdateTranslation(Localizator par) {
        // GUI texts are updated first, then the font matching the loaded language is applied.
        langSetter.UpdateGUItoLoadedLanguageIn(par);
        Singleton<AppLogic>.Instance.InitCreatorFont(par.LanguageTag);
    }

    public void EditExistingScene(Spielfeld_DataModel dataModel, Action<CreatorState> parOnExitFunction, AudioClip audioComment)
    {
        Singleton<InputHandler>.Instance.SetOn(true);
        OnExitFunction = parOnExitFunction;
        Singleton<AudioComment>.Instance.LoadAudio(audioComment);
        // A false result still leaves the scene loaded. It then opens in PLAYER state instead of
        // OBJECT_CREATOR.
        if (dataManager.LoadSceneFromDataModel(dataModel, true))
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.OBJECT_CREATOR, "", false, dataModel.CamSetting);
            // The LOAD snapshot is taken only after the scene is fully rebuilt.
            spielfeldScript.GetAufnahmen().MakeNewRecord(new Record(RecordType.LOAD, -1, spielfeldScript.GetSpielfeldDM()));
        }
        else //Video wurde auf einer anderen Plattform erstellt. Deshalb kann nicht geediteded werden
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.PLAYER, "", true, dataModel.CamSetting);
        }
    }

    public void StartPlayer(Spielfeld_DataModel dataModel, Action<CreatorState> parOnExitFunction, string sceneName, AudioClip audioComment)
    {
        Singleton<InputHandler>.Instance.SetOn(true);
        OnExitFunction = parOnExitFunction;
        Singleton<AudioComment>.Instance.LoadAudio(audioComment);
        // The load result is ignored here. On mobile, sceneName and dataModel.CamSetting are not
        // used and the camera is always MOBILE_LANDSCAPE.
        dataManager.LoadSceneFromDataModel(dataModel, true);

        if (MobileVersion == false)
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.PLAYER, sceneName, false, dataModel.CamSetting);
        }
        else
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.MOBILE_PLAYER, "", false, CameraSetting.MOBILE_LANDSCAPE);
        }


    }

    public void EditExistingVideo(Spielfeld_DataModel dataModel, Action<CreatorState> parOnExitFunction, string URL, AudioClip audioComment) {
        Singleton<InputHandler>.Instance.SetOn(true);
        OnExitFunction = parOnExitFunction;
        Singleton<AudioComment>.Instance.LoadAudio(audioComment);
        // The video is loaded before the drawing objects are rebuilt over it.
        Singleton<VideoCreatorPlayer>.Instance.LoadVideo(URL);
        dataManager.LoadVideoSceneFromDataModel(dataModel);
        Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.VIDEO_PLAYER, "", false, CameraSetting.VIDEO_CREATOR);
    }

    public void StartVideoPlayer(Spielfeld_DataModel dataModel, Action<CreatorState> parOnExitFunction, string URL, AudioClip audioComment) {
        Singleton<InputHandler>.Instance.SetOn(true);
        OnExitFunction = parOnExitFunction;
        Singleton<AudioComment>.Instance.LoadAudio(audioComment);
        Singleton<VideoCreatorPlayer>.Instance.LoadVideo(URL);
        dataManager.LoadVideoSceneFromDataModel(dataModel);
        
        if (MobileVersion == false)
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.VIDEO_PLAYER, "", false, CameraSetting.VIDEO_PLAYER);
        }
        else
        {
            Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.MOBILE_VIDEO_PLAYER, "", false, CameraSetting.MOBILE_LANDSCAPE);
        }

    }

    public void StopCreator() {
        // Input goes off first, then popups, field objects, the record list, the GUI and the audio
        // comment are cleared in that order.
        Singleton<InputHandler>.Instance.SetOn(false);
        Singleton<PopUpLayer>.Instance.SetOn(false, PopupState.OFF, "");
        spielfeldScript.ClearField(true, false);
        spielfeldScript.RecordAblaufLeeren();
        Singleton<CreatorGUI>.Instance.ActivateCreatorGUI_For(CreatorState.OFF, "", false, CameraSetting.DEFAULT);
        Singleton<AudioComment>.Instance.ClearAudio();

    }

    public void LoadRecord(Spielfeld_DataModel datensatz) {
        // Rebuilds a stored snapshot without scaling player icons up and without touching the GUI
        // or the record list.
        this.dataManager.LoadSceneFromDataModel(datensatz, false);
    }

    IEnumerator CamPixelsToTex(Action<Texture2D> onFinish) // gibt ein fertiges Textur2D zurück, falls man das Bild nicht Speichern will
    {
        // On iOS a bare file name is passed, because on mobile Unity stores the screenshot under
        // persistentDataPath itself. The file is never read back; the pixels come from ReadPixels.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            ScreenCapture.CaptureScreenshot("screenshoot.png");
        else
            ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/screenshoot.png");
        yield return null;
        // ReadPixels has to run after rendering has finished, so the coroutine waits one frame and
        // then for the end of the next one.
        yield return new WaitForEndOfFrame();

        cropTexAndCopyToFinalTex();
        // The caller owns finalTex and has to destroy it.
        Destroy(tex); //destrotys the old tex, since this is not needed anymore

        onFinish(finalTex); //returns the pic as Texture2D

    }

    /// <summary>
    /// Writes testPic.png into DataManager's local path under Application.dataPath, not into
    /// persistentDataPath. Both textures are destroyed once the PNG bytes exist.
    /// </summary>
    IEnumerator CamPixelsToLocalFile() //speichert das erstellte bild in den persitenDataPath // für spätere bild nutzung get
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            ScreenCapture.CaptureScreenshot("screenshoot.png");
        else
            ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/screenshoot.png");
        yield return new WaitForEndOfFrame();


        cropTexAndCopyToFinalTex();

        byte[] bytesOfCurrentTex = finalTex.EncodeToPNG();

        Destroy(this.tex); //along with the other tex destroys the used tex2d so they wont sit on the memory
        Destroy(this.finalTex);

        // WriteAllBytes throws if the Creator/SaveFiles folder does not exist.
        File.WriteAllBytes(dataManager.GetLocalDataPath() + "/testPic.png", bytesOfCurrentTex);
        print("savePicture at:" + dataManager.GetLocalDataPath());
    }

    //screen is cropped into a picture, where only the tactic Room is shown
    private void cropTexAndCopyToFinalTex()
    {
        Color trans = new Color(1, 1, 1, 0);

        // Reads only the tactic camera's viewport rectangle from the current render target.
        tex = new Texture2D(this.tacticCam.pixelWidth, this.tacticCam.pixelHeight);
        tex.ReadPixels(tacticCam.pixelRect, 0, 0);
        tex.Apply();

        //take the outer black space of the Camera and changes it into transparent pixels
        for (int j = 0; j < tex.height; j++)
        {
            // Per row, pure black pixels (any alpha) become transparent only up to the first
            // non-black pixel. Black pixels inside the picture stay as they are, and an all-black
            // row becomes fully transparent.
            for (int i = 0; i < tex.width; i++)
            {
                if (tex.GetPixel(i, j).r == 0 && tex.GetPixel(i, j).g == 0 && tex.GetPixel(i, j).b == 0)
                {
                    tex.SetPixel(i, j, trans);
                }
                else
                {
                    break;
                }
            }
        }
        tex.Apply();

        // Same pass again, this time from the right edge.
        for (int j = 0; j < tex.height; j++)
        {
            for (int i = tex.width - 1; i >= 0; i--)
            {
                if (tex.GetPixel(i, j).r == 0 && tex.GetPixel(i, j).g == 0 && tex.GetPixel(i, j).b == 0)
                {
                    tex.SetPixel(i, j, trans);
                }
                else
                {
                    break;
                }
            }
        }
        tex.Apply();

        //get the pixels where the black room ends
        int toCropUp = 0;
        // Crop widths are measured only along the centre column and the centre row. For example,
        // with a width of 1000 and the centre row opaque from x = 120 to 879, toCropLeft = 120 and
        // toCropRight = 120, so the final width is 760. If a whole centre line is transparent, its
        // crops stay 0.
        int toCropDown = 0;
        int toCropLeft = 0;
        int toCropRight = 0;
        int count = 0;

        for (int j = 0; j < tex.height; j++)
        {
            if (tex.GetPixel(tex.width / 2, j).a != 0)
            {
                toCropDown = count;
                break;
            }
            count++;
        }

        count = 0;
        for (int j = tex.height - 1; j >= 0; j--)
        {
            if (tex.GetPixel(tex.width / 2, j).a != 0)
            {
                toCropUp = count;
                break;
            }
            count++;
        }

        count = 0;
        for (int i = 0; i < tex.width; i++)
        {
            if (tex.GetPixel(i, tex.height / 2).a != 0)
            {
                toCropLeft = count;
                break;
            }
            count++;
        }

        count = 0;
        for (int i = tex.width - 1; i >= 0; i--)
        {
            if (tex.GetPixel(i, tex.height / 2).a != 0)
            {
                toCropRight = count;
                break;
            }
            count++;
        }


        //the pic wich has only the tacticRoom inside is copied into a new tex2d. it now only has the size to the outer walls of the room
        finalTex = new Texture2D(tex.width - (toCropLeft + toCropRight), tex.height - (toCropUp + toCropDown));
        for (int j = 0; j < finalTex.height; j++)
        {
            for (int i = 0; i < finalTex.width; i++)
            {
                // Texture y starts at the bottom, so toCropDown is the bottom offset.
                finalTex.SetPixel(i, j, tex.GetPixel(toCropLeft + i, toCropDown + j));
            }
        }
        finalTex.Apply();
    }

    public bool CanPlayThisDatamodel(Spielfeld_DataModel par) {
        // A model is playable when its version is equal to or lower than the app's version, so 4
        // passes and 5 does not.
        if (par.Version <= Singleton<AppLogic>.Instance.GetDataModelVersionNumber())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetFileCanBeEdited(bool par) {
        this.fileCanBeEdited = par;
    }

    public bool GetFileCanBeEdited() {
        return this.fileCanBeEdited;
    }

    public AudioClip GetAudioCommentClip() {
        return Singleton<AudioComment>.Instance.GetAudioClip();
    }

    public bool GetAudioRecorderOn() {
        return this.audioRecorderOn;
    }
}
