/*
 * Lets the user pick an existing file from a lazily loaded folder tree rooted at the first three
 * segments of Unity's persistent data path, filtered by AllowedFileExtensions. The constructor
 * loads the XAML, and OnInitialized then finds the named buttons, tree and header, builds the root
 * node and wires the events. Each folder starts with one placeholder string child, and expanding
 * it replaces the placeholder with subfolder and file nodes read from disk. Open either expands a
 * selected folder or hands a selected file's path to OpenFile and collapses the control. Refresh
 * re-applies translations and re-reads file nodes in folders that are already loaded.
 */
using Noesis;
using NoesisApp;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using GALLANIX.Localization;
using Application = UnityEngine.Application;

namespace GALLANIX.UI.UserControls
{
    public class OpenFileDialog : UserControl
    {
        /// <summary>
        /// Placeholder child given to every unexpanded folder so the tree shows an expander.
        /// expandFolder treats a folder as not yet loaded when its first child equals this string.
        /// </summary>
        private static string dummyNode = "dummy_node";
        
        private string _headerText = "Select a file";
        
        public string[] AllowedFileExtensions { get; set; }
        public string SelectedImagePath { get; set; }

        /// <summary>
        /// Receives the chosen file's path, with forward slashes, when Open is pressed on a file
        /// node.
        /// </summary>
        public Action<string> OpenFile;
        /// <summary>
        /// Invoked by the Cancel button. The control does not collapse itself here, unlike after
        /// OpenFile.
        /// </summary>
        public Action Cancel;
        
        private TreeView foldersItem;
        private Button openButton;
        private Button cancelButton;
        private TextBlock header;

        /// <summary>
        /// Set at the end of OnInitialized. Until then header is null, so HeaderText only stores
        /// the value and OnInitialized copies it onto the TextBlock.
        /// </summary>
        private bool _isPostInit;
        
        public Localizator Localizator { get; set; }

        public string HeaderText
        {
            get
            {
                return _headerText;
            }
            set
            {
                _headerText = value;
                if (_isPostInit)
                    header.Text = value;
            }
        }
        
        /// <summary>
        /// Stored as each tree node's Header. Path is the full disk path, also kept in Tag, and
        /// IsDirectory decides whether Open expands the node or returns its path.
        /// </summary>
        public class FileDescription 
        {
            public bool IsDirectory { get; set; }
            public string Path { get; set; }
            public string Name { get; set; }
        }

        public OpenFileDialog()
        {
            // OnInitialized looks up elements from the loaded XAML, so its handler is attached
            // before InitializeComponent loads it.
            Initialized += OnInitialized;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/CV/UserControls/FileDialog/OpenFileDialog.xaml");
        }

        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            openButton = FindName("OpenButton") as Button;
            cancelButton = FindName("CancelButton") as Button;
            foldersItem = FindName("foldersItem") as TreeView;
            header = FindName("Header") as TextBlock;
            openButton.Click += openButton_Click;
            cancelButton.Click += cancelButton_Click;
            header.Text = HeaderText;

            string userDirectory = getUserDirectory();

            TreeViewItem rootItem = new TreeViewItem();
            // Name is the text after the last "/", so the root label is the last kept segment, for
            // example "u" for "/home/u".
            FileDescription fr = new FileDescription() { Path = userDirectory, IsDirectory = true, Name = userDirectory.Substring(userDirectory.LastIndexOf("/")+1) };
            rootItem.Header = fr;
            rootItem.Tag = userDirectory;
            rootItem.Items.Add(dummyNode);
            rootItem.Expanded += folder_Expanded;

            foldersItem.Items.Add(rootItem);

            _isPostInit = true;
            
            // Open stays disabled until a node is selected and is disabled again when the
            // selection becomes null.
            openButton.IsEnabled = false;
            foldersItem.SelectedItemChanged += (object changedSender, RoutedPropertyChangedEventArgs<object> changedArgs) =>
            {
                if(changedArgs.NewValue == null)
                    openButton.IsEnabled = false;
                else
                    openButton.IsEnabled = true;
            };
        }

        /// <summary>
        /// Uses the header, buttons and tree found in OnInitialized, so it must run after
        /// initialisation. The texts change only when a Localizator has been set.
        /// </summary>
        public void Refresh()
        {
            if(Localizator != null)
            {
                header.Text = Localizator.GetTranslationByKey("Select_File_Text_CV_UI_UserControls_OpenFileDialog");
                openButton.Content = Localizator.GetTranslationByKey("Open_Text_CV_UI_UserControls_OpenFileDialog");
                cancelButton.Content = Localizator.GetTranslationByKey("Cancel_Text_CV_UI_UserControls_OpenFileDialog");
            }
            
            for(int i = 0; i < foldersItem.Items.Count; i++)
            {
                TreeViewItem childItem = foldersItem.Items[i] as TreeViewItem;
                if (childItem != null)
                {
                    refrehRecursively(childItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds an item's children. Non-node entries such as the placeholder, and folder nodes
        /// that still exist, are kept in their order and refreshed recursively. File nodes and
        /// vanished folders are dropped, then the folder's current allowed files are appended.
        /// Folders created since expansion are not added. Because the placeholder stays first, an
        /// unexpanded folder still loads on its next expansion.
        /// </summary>
        private void refrehRecursively(TreeViewItem item)
        {
            FileDescription description = item.Header as FileDescription;
            // Thrown outside the try block, so it reaches Refresh's caller instead of being
            // swallowed.
            if (description == null)
                throw new System.InvalidCastException();

            List<object> list = new List<object>();
            try
            {
                for(int i = 0; i < item.Items.Count; i++)
                {
                    object childObject = item.Items[i];
                    TreeViewItem childItem = childObject as TreeViewItem;
                    if (childItem == null)
                    {
                        list.Add(childObject);
                        continue;
                    }

                    FileDescription childItemDescription = childItem.Header as FileDescription;
                    if(childItemDescription != null)
                    {
                        if(childItemDescription.IsDirectory &&
                            Directory.Exists(childItemDescription.Path))
                        {
                            list.Add(childItem);
                            refrehRecursively(childItem);
                        }
                        else continue;
                    }
                    else continue;
                }

                // Reading the directory happens before Clear, so if it throws, the catch leaves
                // the item's children unchanged.
                list.AddRange(getFileItemsFromDirectoryPath(description.Path).Select(x => x));
                item.Items.Clear();
                foreach (var element in list)
                {
                    item.Items.Add(element);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Loads a folder's children only when its first child is the placeholder string. The
        /// placeholder is then removed and subfolders, then allowed files, are added. Loaded or
        /// empty folders are left alone, so repeated Expanded events do nothing.
        /// </summary>
        private void expandFolder(TreeViewItem item)
        {
            if (item.Items.Count == 0) return;
            string item1 = item.Items[0] as string;
            if (item1 == null) return;
            if (dummyNode.Equals(item1))
            {
                item.Items.Clear();
                try
                {
                    string fullPath = item.Tag as string;
                    var directories = Directory.GetDirectories(fullPath);
                    foreach (string s in directories)
                    {
                        string currentFullPath = normalizePath(s);
                        string dirName = currentFullPath.Substring(currentFullPath.LastIndexOf("/") + 1);
                        // Entries whose name starts with a dot are left out of the tree.
                        if (dirName.StartsWith("."))
                            continue;

                        TreeViewItem subitem = new TreeViewItem();
                        FileDescription fr = new FileDescription() { Path = currentFullPath, IsDirectory = true, Name = dirName };
                        subitem.Header = fr;
                        subitem.Tag = currentFullPath;
                        subitem.Items.Add(dummyNode);
                        subitem.Expanded += folder_Expanded;
                        item.Items.Add(subitem);
                    }
                    string[] files = Directory.GetFiles(fullPath).Where(x => isFileAllowed(x)).ToArray();
                    foreach (string s in files)
                    {
                        string currentFilePath = normalizePath(s);
                        TreeViewItem subitem = new TreeViewItem();
                        FileDescription fr = new FileDescription() { Path = currentFilePath, IsDirectory = false, Name = System.IO.Path.GetFileName(currentFilePath) };
                        subitem.Header = fr;
                        subitem.Tag = currentFilePath;
                        subitem.Expanded += folder_Expanded;
                        item.Items.Add(subitem);
                    }
                }
                catch (Exception)
                {
                    //skip this folder
                }
            }
        }

        private void folder_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            expandFolder(item);
        }

        private void openButton_Click(object sender, RoutedEventArgs args)
        {
            TreeViewItem item = foldersItem.SelectedItem as TreeViewItem;
            if (item == null) return;
            FileDescription fr = item.Header as FileDescription;
            // Setting IsExpanded after expandFolder raises Expanded again. That second call finds
            // no placeholder and returns.
            if (fr.IsDirectory)
            {
                expandFolder(item);
                item.IsExpanded = true;
            }
            else
            {
                OpenFile?.Invoke(fr.Path);
                Visibility = Visibility.Collapsed;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs args)
        {
            Cancel?.Invoke();
        }

        /// <summary>
        /// Keeps the first three "/"-separated segments of persistentDataPath.
        /// "/home/u/.config/app" splits into "", "home", "u" and more, giving "/home/u". With fewer
        /// than three segments the indexing throws.
        /// </summary>
        private string getUserDirectory()
        {
            var splittedPath = Application.persistentDataPath.Split('/');
            return splittedPath[0] + "/" + splittedPath[1] + "/" + splittedPath[2];
        }

        /// <summary>
        /// Builds file nodes for Refresh with the same normalised Path and Tag as expandFolder.
        /// Name is the text after the last "/".
        /// </summary>
        private List<TreeViewItem> getFileItemsFromDirectoryPath(string directoryPath)
        {
            string[] subfiles = getAllowedFilesInDirectory(directoryPath);
            List<TreeViewItem> items = new List<TreeViewItem>();
            foreach (var item in subfiles)
            {
                string currentPath = normalizePath(item);
                TreeViewItem subitem = new TreeViewItem();
                FileDescription fr = new FileDescription() { Path = currentPath, IsDirectory = false, Name = currentPath.Substring(currentPath.LastIndexOf("/") + 1) };
                subitem.Header = fr;
                subitem.Tag = currentPath;
                subitem.Expanded += folder_Expanded;
                items.Add(subitem);
            }

            return items;
        }

        private string[] getAllowedFilesInDirectory(string path)
        {
            return Directory.GetFiles(path).Where(x => isFileAllowed(x)).ToArray();
        }

        /// <summary>
        /// Matches case-insensitively on a dot plus the extension. With "png" allowed, "Photo.PNG"
        /// lowers to "photo.png", which ends with ".png". Extensions are given without the dot.
        /// </summary>
        private bool isFileAllowed(string filePath)
        {
            foreach(var extension in AllowedFileExtensions)
            {
                if (filePath.ToLower().EndsWith("." + extension.ToLower()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Turns backslashes into "/" so that taking the text after the last "/" yields the entry
        /// name.
        /// </summary>
        private string normalizePath(string path) => path.Replace('\\', '/');
    }
}
