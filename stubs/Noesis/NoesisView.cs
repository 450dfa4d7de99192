// Stand-in for NoesisGUI's Unity integration (not available here): the component showing a XAML root, and the XAML asset.
// NoesisView.Content is built from XamlPath (or Xaml.source) on first use and its element tree is then loaded
// (Loaded events fire); nothing is rendered.
using Noesis;

public class NoesisXaml : UnityEngine.ScriptableObject
{
    /// <summary>The XAML file, relative to GUI.XamlRoot.</summary>
    public string source;
}

public class NoesisView : UnityEngine.MonoBehaviour
{
    private FrameworkElement _content;

    /// <summary>The XAML asset shown by the view.</summary>
    public NoesisXaml Xaml { get; set; }

    /// <summary>The XAML file shown by the view, relative to GUI.XamlRoot; wins over Xaml.</summary>
    public string XamlPath { get; set; }

    /// <summary>The root element of the view's XAML, built on first use.</summary>
    public FrameworkElement Content
    {
        get
        {
            if (_content == null) LoadXaml(false);
            return _content;
        }
    }

    /// <summary>Builds the root element from the XAML (again when force is set) and loads its tree.</summary>
    public void LoadXaml(bool force)
    {
        if (_content != null && !force) return;
        var path = !string.IsNullOrEmpty(XamlPath) ? XamlPath : Xaml?.source;
        if (string.IsNullOrEmpty(path)) return;
        _content?.UnloadTree();
        _content = (FrameworkElement)GUI.LoadXaml(path);
        _content.LoadTree();
    }
}
