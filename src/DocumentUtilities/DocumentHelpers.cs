/*
 * Static helpers for document generation: making names fit for the file system, building a model's
 * owner chain, copying a folder tree, and walking the included parts of a documentation model tree
 * with a visitor callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;

namespace DocumentUtilities {
    internal static class DocumentHelpers {
        internal static string SanitizeFileName(string fileName) {
            const string InvalidCharacter = "_";
            // The platform's invalid file-name characters plus '#' are each replaced by "_", so
            // "a#b" becomes "a_b". The length stays the same.
            IEnumerable<char> chars = new List<char>(Path.GetInvalidFileNameChars()) { '#' };
            StringBuilder sb = new StringBuilder(fileName.Length);
            foreach (var item in fileName) {
                if (chars.Contains(item))
                    sb.Append(InvalidCharacter);
                else
                    sb.Append(item);
            }
            return sb.ToString();
        }

        internal static IDocModel[] GetDocModelPath(IDocModel docModel) {
            List<IDocModel> parents = new List<IDocModel>();
            // Each owner is inserted at the front, so the result runs from the root down. A table
            // owned by a database owned by a root gives [root, database, table]. A model with no
            // owner gives a one-element array.
            for (IDocModel item = docModel; item.Owner != null; item = item.Owner)
                parents.Insert(0, item.Owner);
            parents.Add(docModel);
            return parents.ToArray();
        }

        internal static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs)  {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);

            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destDirName)) {
                Directory.CreateDirectory(destDirName);
            }

            foreach (FileInfo file in dir.GetFiles()) {
                string targetFilePath = Path.Combine(destDirName, file.Name);
                // Files already in the destination are overwritten.
                file.CopyTo(targetFilePath, true);
            }

            // Subfolders are copied recursively only when copySubDirs is true. Otherwise only the
            // top-level files are copied.
            if (copySubDirs) {
                foreach (DirectoryInfo subdir in dirs) {
                    string newDestinationDir = Path.Combine(destDirName, subdir.Name);
                    CopyDirectory(subdir.FullName, newDestinationDir, copySubDirs);
                }
            }
        }

        internal delegate void DocModelVisitor(DocModel docModel, GenerationModel generationModel, IProgress progress);

        /// <summary>
        /// Pre-order, depth-first walk over members whose value is an included DocModelCollection.
        /// A collection with no objects is a grouping: it is visited only if it has members, and
        /// then its members are walked. Otherwise the collection is visited, then each included
        /// child is visited followed by its own members. Excluded collections and children are
        /// skipped with their whole subtrees. Cancellation is checked for each member and each
        /// child.
        /// </summary>
        internal static void VisitDocModels(DocModel model, GenerationModel generationModel, IProgress progress, DocModelVisitor visitor) {
            foreach (IProperty item in model.Members) {
                progress.CancellationToken.ThrowIfCancellationRequested();

                DocModelCollection collection = item.Value as DocModelCollection;
                if (collection != null && collection.Included) {
                    if (collection.ObjectsCount == 0) {
                        if (collection.Members.Count() > 0)
                            visitor(collection, generationModel, progress);

                        VisitDocModels(collection, generationModel, progress, visitor);
                    }
                    else {
                        visitor(collection, generationModel, progress);

                        foreach (DocModel subitem in collection) {
                            progress.CancellationToken.ThrowIfCancellationRequested();

                            if (subitem.Included) {
                                visitor(subitem, generationModel, progress);

                                VisitDocModels(subitem, generationModel, progress, visitor);
                            }
                        }
                    }
                }
            }
        }
    }
}
