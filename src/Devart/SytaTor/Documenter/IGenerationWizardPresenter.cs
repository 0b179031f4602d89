/*
 * Defines what a generation wizard presenter supplies: a header image, page info, page creation
 * and validation, checks on execution and page order, asynchronous execution with progress, and
 * opening the resulting folder or file.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Devart.SytaTor.Repository;
using Devart.Shell.Wizards;

namespace Devart.SytaTor.Documenter
{
  public interface IGenerationWizardPresenter
  {
    Bitmap GetHeaderImage();
    WizardPageInfo[] GetPagesInfo();
    void OnCreate(WizardPage page);
    bool OnValidate(WizardPage page);
    bool CanExecute(string pageId);
    bool IsBeforeExecute(string pageId);
    bool CanShowPage(string currentPageId, string candidateId);
    Task ExecuteAsync(IProgress progress);
    void OpenFolder();
    void OpenFile();
  }
}
