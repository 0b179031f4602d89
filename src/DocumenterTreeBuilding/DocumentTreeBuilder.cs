/*
 * Builds the tree view model for the documenter's selection page from a document model: a cover
 * page node followed by a Servers node holding one node per server, each with optional groups of
 * system and user databases. Build walks the model by member name ("CoverPage", "Servers",
 * "SystemDatabases", "UserDatabases") and links each tree node to the model object it shows.
 * Database nodes get a composite icon from GetImageIndex, which reads the database's status and
 * its read-only and standby options and picks a base image plus an optional overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DatabaseDocumenter;
using Devart.SytaTor.Documenter;
using Devart.Shell;

namespace DocumenterTreeBuilding
{
    using DocModel = Devart.SytaTor.Documenter.DocModel;


    class DocumentTreeBuilder: IDocumentTreeBuilder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Devart.SytaTor.Documenter.ViewModel.TreeViewModel Build(DocModel source, string[] selectedDatabases)
        {
            var viewModel = new Devart.SytaTor.Documenter.ViewModel.TreeViewModel();

            var coverPage = source.GetPropertyValue<DocModel>("CoverPage");

            // The cover page node cannot be filtered, and it starts checked exactly when the cover
            // page model is marked as included.
            viewModel.CoverPage = new Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel(coverPage.DisplayName, false);
            viewModel.CoverPage.DocModel = coverPage;
            viewModel.CoverPage.AllowFilter = false;
            viewModel.CoverPage.ImageIndex = ServiceManager.Images.GetImageIndex(coverPage.ImageId);
            viewModel.CoverPage.Checked = coverPage.Included;
			
			var servers = source.GetMemberValue<DocModelCollection>("Servers");
            var serversViewModel = new Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel(servers.DisplayName, servers.ObjectsCount > 0);
            serversViewModel.ImageIndex = ServiceManager.Images.GetImageIndex(servers.ImageId);
            serversViewModel.DocModel = servers;

            foreach (IDocModel server in servers)
            {
                var serverViewModel = new Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel(server.Name, true);
                serverViewModel.ImageIndex = ServiceManager.Images.GetImageIndex(server.ImageId);
                serverViewModel.DocModel = (DocModel)server;

                var systemDatabases = (DocModelCollection)server.GetMember("SystemDatabases").Value;
                // A group node is added only when its collection has objects, so a server with no
                // system databases shows no empty group for them.
                if (systemDatabases.ObjectsCount > 0)
                {
                    var systemDatabasesNode = new Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel(systemDatabases.DisplayName, true);
                    systemDatabasesNode.DocModel = systemDatabases;
                    systemDatabasesNode.ImageIndex = ServiceManager.Images.GetImageIndex(systemDatabases.ImageId);


                    // System database nodes are labelled by Name, and their Checked state is left
                    // at the node's default.
                    foreach (DocModel db in systemDatabases)
                    {
                        systemDatabasesNode.Nodes.Add(new Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel(db.Name, true) { DocModel = db, ImageIndex = GetImageIndex(db) });
                    }
                    serverViewModel.Nodes.Add(systemDatabasesNode);
                }


                var userDatabases = (DocModelCollection)server.GetMember("UserDatabases").Value;
                if (userDatabases.ObjectsCount > 0)
                {
                    var userDatabasesNode = new Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel(userDatabases.DisplayName, true);
                    userDatabasesNode.DocModel = userDatabases;
                    userDatabasesNode.ImageIndex = ServiceManager.Images.GetImageIndex(userDatabases.ImageId);

                    foreach (DocModel db in userDatabases)
                    {
                        // With selectedDatabases null, the check state comes from the model's
                        // Included flag. Otherwise a database is checked only if its Name appears
                        // in the array, so an empty array leaves every user database unchecked.
                        // Labels use DisplayName, while matching uses Name.
                        userDatabasesNode.Nodes.Add(new Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel(db.DisplayName, true) { DocModel = db, Checked = (selectedDatabases == null) ? db.Included : selectedDatabases.Contains(db.Name), ImageIndex = GetImageIndex(db) });
                    }
                    serverViewModel.Nodes.Add(userDatabasesNode);
                }

                serversViewModel.Nodes.Add(serverViewModel);
            }
            viewModel.ServersPage = serversViewModel;
            return viewModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetImageIndex(DocModel database)
        {
            IList<IProperty> properties = database.GetMemberValue<IList<IProperty>>("DatabaseProperties");
            // Takes the first "DatabaseStatus" property; a value that is not a string leaves
            // status null.
            string status = null;
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i].Name == "DatabaseStatus")
                {
                    status = properties[i].Value as string;
                    break;
                }
            }

            properties = database.GetMemberValue<IList<IProperty>>("ServerOptions");
            bool isReadOnly = false, isStandby = false;
            // There is no early exit here, so if an option appears more than once, the last value
            // wins. Convert.ToBoolean turns a null value into false.
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i].Name == "IsReadOnly")
                {
                    isReadOnly = Convert.ToBoolean(properties[i].Value);
                }
                else if (properties[i].Name == "IsStandby")
                {
                    isStandby = Convert.ToBoolean(properties[i].Value);
                }
            }

            int imageIndex = 0;
            // For the base image, read-only or standby takes priority over emergency status, so a
            // read-only database in emergency still gets 1263; all other databases get 1206.
            if (isStandby || isReadOnly)
            {
                imageIndex = 1263;
            }
            else if (status == SqlDatabaseModelBuilder.EmergencyStatus)
            {
                imageIndex = 1264;
            }
            else
            {
                imageIndex = 1206;
            }

            // The overlay is chosen independently of the base image, and -1 means none. Example: a
            // read-only, offline database yields base 1263 with overlay 3361.
            int overlayIndex = -1;
            if (status == SqlDatabaseModelBuilder.OfflineStatus)
            {
                overlayIndex = 3361;
            }
            else if (status == SqlDatabaseModelBuilder.DatabaseRestoringStatus)
            {
                overlayIndex = 3362;
            }

            return ServiceManager.Images.GetImageIndex(imageIndex, overlayIndex);
        }
    }
}
