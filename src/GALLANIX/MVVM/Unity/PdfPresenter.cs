using System;
using System.IO;
using UnityEngine;

namespace GALLANIX.MVVM.Unity
{
    /// <summary>Opens a PDF for the user, copied beside itself under the name it is shown with.</summary>
    public class PdfPresenter : IPdfPresenter
    {
        public void Show(string pdfFilePath, string fileName)
        {
            var path = Path.Combine(Path.GetDirectoryName(pdfFilePath), fileName + ".pdf");
            File.Copy(pdfFilePath, path, true);
            Application.OpenURL(new Uri(path).AbsoluteUri);
        }
    }
}
