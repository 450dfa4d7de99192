/*
 * Declares displaying a PDF from a file path under a given name.
 */
namespace GALLANIX.MVVM
{
    public interface IPdfPresenter
    {
        void Show(string pdfFilePath, string fileName);
    }
}
