/*
 * Declares a documentation generator with a settable output path and synchronous or asynchronous
 * generation from a root model.
 */
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using System;
using System.Threading.Tasks;

internal interface DocumentGeneratorBase
{
  string GetDocumentationPath();
  void SetDocumentationPath(string path);
  Task GenerateAsync(IDocModel rootModel, IProgress progress);
  void Generate(IDocModel rootModel, IProgress progress);
}
