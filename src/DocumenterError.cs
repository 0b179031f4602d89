using System;
using Devart.Shell;
using Devart.SytaTor.Repository;

/// <summary>
/// An error of a documentation in the shell's error list; it keeps the exception, whose
/// database tells which errors a new description of that database removes.
/// </summary>
internal class DocumenterError : ErrorItem
{
	private readonly Exception exception;

	public DocumenterError(ErrorCategory category, Exception exception)
		: base(category, exception.Message)
	{
		this.exception = exception;
	}

	public Exception GetException()
	{
		return exception;
	}
}
