/*
 * Tracks a documentation generation run as one row of TaskViewModel per database, followed by five
 * fixed rows for building, dependencies, settings, generation and completion. Callers report
 * through StartProgress, SetMessage, CurrentValue and FinishProgress. Each of these passes a
 * delegate cached in the constructor to ServiceManager.SyncInvoke, and the matching On* handler
 * then changes the row at currentIndex. Only FinishProgress moves currentIndex forward, so all
 * reports for a row must come before its finish. Cancellation goes through a
 * CancellationTokenSource that Dispose cancels and releases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Presenter;
using Devart.SytaTor.Repository;

using Devart.Shell;

namespace DocumenterProgress
{
    internal class GenerationProgress : IProgress, IDisposable
    {
        /// <summary>
        /// Index of the row that every handler updates. Only OnFinish changes it, and it never
        /// passes the last row.
        /// </summary>
        private int currentIndex = 0;
        private TaskViewModel[] steps;
        private int currentValue;
        private Action<String> startAction;
        private MethodInvoker finishAction;
        private Action<String> messageAction;
        private Action<Exception> errorAction;
        private Action<ProgressValue> valueAction;
        private Image passedImage;
        private Image failedImage;
        private Image runningImage;
        private CancellationTokenSource cancellationSource;
        private CancellationToken cancellationToken;
        private int maxValue;
        private int startValue;

        public GenerationProgress(IEnumerable<IDocModel> databases)
        {
            passedImage = ServiceManager.Images.GetImage(4801);
            failedImage = ServiceManager.Images.GetImage(22);
            runningImage = Devart.SytaTor.Documenter.Resources.Loading;

            // The array is built once, and GetSteps returns this same array, so a list bound to it
            // shows the changes the handlers make.
            steps = CreateSteps(databases);

            // The delegates are created once and reused for every report instead of being
            // allocated per call.
            startAction = new Action<String>(OnStart);
            finishAction = new MethodInvoker(OnFinish);
            messageAction = new Action<String>(OnMessage);
            errorAction = new Action<Exception>(OnError);
            valueAction = new Action<ProgressValue>(OnValue);

            cancellationSource = new CancellationTokenSource();
            CancellationToken = cancellationSource.Token;
        }

        public TaskViewModel[] GetSteps()
        {
            return steps;
        }

        public CancellationToken CancellationToken
        {
            get { return cancellationToken; }
            set { cancellationToken = value; }
        }

        public int CurrentValue
        {
            get { return currentValue; }
            set
            {
                // Setting the same position again posts nothing. Because currentValue starts at 0,
                // a first assignment of 0 also posts nothing.
                if (currentValue != value)
                {
                    currentValue = value;

                    // Min and Max are read when the position is set, so StartValue and MaxValue
                    // must be assigned first. For example, StartValue 0, MaxValue 200 and
                    // CurrentValue 50 give the row Minimum 0, Maximum 200 and Position 50.
                    var progressValue = new ProgressValue();
                    progressValue.Max = MaxValue;
                    progressValue.Min = StartValue;
                    progressValue.Position = currentValue;

                    ServiceManager.SyncInvoke.Invoke(valueAction, new Object[]{ progressValue });
                }
            }
        }

        public int MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        public int StartValue
        {
            get { return startValue; }
            set { startValue = value; }
        }

        public void CancelProgress()
        {
            cancellationSource.Cancel();
        }

        public void Dispose()
        {
            // The source is nulled after disposal, so a second Dispose does nothing.
            if (cancellationSource != null)
            {
                CancelProgress();

                cancellationSource.Dispose();
                cancellationSource = null;
            }
        }

        public void FinishProgress()
        {
            ServiceManager.SyncInvoke.Invoke(finishAction, null);
        }

        public void SetMessage(String message)
        {
            ServiceManager.SyncInvoke.Invoke(messageAction, new Object[]{ message });
        }

        public void SetMessage(Exception exception)
        {
            ServiceManager.SyncInvoke.Invoke(errorAction, new Object[]{ exception });
        }

        public void StartProgress(String message)
        {
            ServiceManager.SyncInvoke.Invoke(startAction, new Object[]{ message });
        }

        private TaskViewModel[] CreateSteps(IEnumerable<IDocModel> databases)
        {
            // The capacity is only a starting size. With two databases the list holds 7 rows:
            // indexes 0–1 for the databases and index 6 for the completion row.
            List<TaskViewModel> tasks = new List<TaskViewModel>(5);

            foreach (var it in databases)
                tasks.Add(new TaskViewModel() { Description = it.Name });

            tasks.Add(new TaskViewModel() { Description = DocumenterSR.BuildDocument });
            tasks.Add(new TaskViewModel() { Description = DocumenterSR.BuildDocumentDependencies });
            tasks.Add(new TaskViewModel() { Description = DocumenterSR.ApplyDocumentSettings });
            tasks.Add(new TaskViewModel() { Description = DocumenterSR.GenerateDocumetation });
            tasks.Add(new TaskViewModel() { Description = DocumenterSR.Completed });

            return tasks.ToArray();
        }

        private void OnStart(String message)
        {
            steps[currentIndex].Status = TaskState.Running;
            steps[currentIndex].Image = runningImage;
            steps[currentIndex].ProgressDescription = message;
        }

        private void OnFinish()
        {
            TaskViewModel step = steps[currentIndex];
            // A row already failed by OnError keeps its error text and failed image; finishing it
            // only advances the index.
            if (step.Status != TaskState.Failed)
            {
                step.ProgressDescription = String.Empty;
                step.Status = GetFinalState();
                step.Image = step.Status == TaskState.Passed ? passedImage : failedImage;
            }

            // Once the last row is reached the index stays there, so any later reports update the
            // last row again.
            if (currentIndex < steps.Length - 1)
                currentIndex++;
        }

        private void OnMessage(String message)
        {
            steps[currentIndex].ProgressDescription = message;
        }

        private void OnError(Exception exception)
        {
            TaskViewModel step = steps[currentIndex];
            step.ProgressDescription = exception.Message;
            step.Status = TaskState.Failed;
            step.Image = failedImage;
        }

        private void OnValue(ProgressValue value)
        {
            TaskViewModel step = steps[currentIndex];
            step.Maximum = value.Max;
            step.Minimum = value.Min;
            step.Position = value.Position;
        }

        private TaskState GetFinalState()
        {
            // Only the last row is judged by the whole run. With 7 rows, finishing index 6 scans
            // every row, including itself, and marks it Failed if any row failed; earlier rows
            // that finish without error become Passed.
            if (currentIndex == steps.Length - 1)
            {
                foreach (var it in steps)
                {
                    if (it.Status == TaskState.Failed)
                       return TaskState.Failed;
                }
            }

            return TaskState.Passed;
        }
    }
}
