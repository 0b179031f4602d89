// Stand-in for the product family's progress contract, through which long work reports its
// steps and is cancelled.
using System;
using System.Threading;

namespace Devart.SytaTor.Repository
{
	public interface IProgress
	{
		CancellationToken CancellationToken { get; set; }
		int CurrentValue { get; set; }
		int MaxValue { get; set; }
		int StartValue { get; set; }
		void StartProgress(string message);
		void FinishProgress();
		void SetMessage(string message);
		void SetMessage(Exception exception);
	}
}
