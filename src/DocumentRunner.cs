using System;
using System.Drawing;
using System.Threading;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Repository;

/// <summary>
/// The steps of describing one database, shown in the progress panel: reading its metadata,
/// building the document, its dependencies and applying the document's settings. Each start
/// runs the next step; the changes are made on the thread ServiceManager.SyncInvoke invokes on.
/// </summary>
internal class DocumentRunner : IProgress, IDisposable
{
  private readonly TaskViewModel[] steps;
  private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
  private readonly Image passedImage = ServiceManager.Images.GetImage(4801);
  private readonly Image failedImage = ServiceManager.Images.GetImage(22);
  private int current = -1;
  private int currentValue;

  public DocumentRunner(string name)
    : this(new[] { name, DocumenterSR.BuildDocument, DocumenterSR.BuildDocumentDependencies, DocumenterSR.ApplyDocumentSettings })
  {
  }

  protected DocumentRunner(string[] descriptions)
  {
    steps = Array.ConvertAll(descriptions, d => new TaskViewModel { Description = d });
    CancellationToken = cancellation.Token;
  }

  public CancellationToken CancellationToken { get; set; }

  public int CurrentValue
  {
    get { return currentValue; }
    set
    {
      currentValue = value;
      Update(step => { step.Minimum = StartValue; step.Maximum = MaxValue; step.Position = value; });
    }
  }

  public int MaxValue { get; set; }

  public int StartValue { get; set; }

  public TaskViewModel[] GetSteps()
  {
    return steps;
  }

  public void CancelProgress()
  {
    cancellation.Cancel();
  }

  public void Dispose()
  {
    cancellation.Dispose();
  }

  /// <summary>
  /// Runs the next step; a start past the last step runs the last one again.
  /// </summary>
  public void StartProgress(string message)
  {
    ServiceManager.SyncInvoke.Invoke((Action)(() =>
    {
      current = Math.Min(current + 1, steps.Length - 1);
      steps[current].Status = TaskState.Running;
      steps[current].Image = Devart.SytaTor.Documenter.Resources.Loading;
      steps[current].ProgressDescription = message;
    }), null);
  }

  /// <summary>
  /// The running step passes, unless an error made it fail.
  /// </summary>
  public void FinishProgress()
  {
    Update(step =>
    {
      if (step.Status == TaskState.Failed)
        return;
      step.Status = TaskState.Passed;
      step.Image = passedImage;
      step.ProgressDescription = string.Empty;
    });
  }

  public void SetMessage(string message)
  {
    Update(step => step.ProgressDescription = message);
  }

  public void SetMessage(Exception exception)
  {
    Update(step =>
    {
      step.Status = TaskState.Failed;
      step.Image = failedImage;
      step.ProgressDescription = exception.Message;
    });
  }

  /// <summary>
  /// Changes the running step; an error before any start fails the first.
  /// </summary>
  private void Update(Action<TaskViewModel> change)
  {
    ServiceManager.SyncInvoke.Invoke((Action)(() => change(steps[Math.Max(current, 0)])), null);
  }
}

/// <summary>
/// The one step of loading a server through a connection.
/// </summary>
internal sealed class ConnectionLoader : DocumentRunner
{
  public ConnectionLoader(string name)
    : base(new[] { name })
  {
  }

  public TaskViewModel GetStep()
  {
    return GetSteps()[0];
  }
}
