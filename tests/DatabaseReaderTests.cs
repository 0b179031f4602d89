using System.Linq;
using System.Threading.Tasks;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DocumenterRepository;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// Describing a database through the repository host: every object the catalog holds with
    /// its parent, properties, references and descriptions; readers on servers of other
    /// versions; rows whose parent is not read; extended properties of each class; indexes and
    /// keys read from one row.
    /// </summary>
    [Collection("SQL Server root")]
    public class DatabaseReaderTests
    {
        private const string ServerScript = @"
INSERT INTO sys.databases (name, database_id, compatibility_level) VALUES ('master', 1, 110), ('Books', 5, 110);
INSERT INTO sys.server_principals (name, principal_id, sid, type, type_desc) VALUES ('clerk_login', 301, X'0A', 'S', 'SQL_LOGIN');";

        // Schema Sales (owned by dbo) holds tables Customer and Order, a view, a procedure and a
        // function; schema Archive belongs to a certificate user, so the schema reader leaves it
        // and everything in it out. Object ids: tables 10x, keys 11x, checks/defaults 12x.
        internal const string BooksScript = @"
INSERT INTO sys.database_principals (name, principal_id, type, type_desc, default_schema_name, sid) VALUES
  ('dbo', 1, 'S', 'SQL_USER', 'dbo', X'01'), ('clerk', 5, 'S', 'SQL_USER', 'Sales', X'0A'), ('archiver', 7, 'C', 'CERTIFICATE_MAPPED_USER', NULL, X'0C');
INSERT INTO sys.database_principals (name, principal_id, type, type_desc, owning_principal_id) VALUES ('Clerks', 6, 'R', 'DATABASE_ROLE', 1);
INSERT INTO sys.database_role_members (role_principal_id, member_principal_id) VALUES (6, 5);
INSERT INTO sys.schemas (name, schema_id, principal_id) VALUES ('dbo', 1, 1), ('sys', 4, 1), ('Sales', 5, 1), ('Archive', 8, 7);
INSERT INTO sys.types (name, system_type_id, user_type_id, schema_id, max_length, precision, scale) VALUES
  ('int', 56, 56, 4, 4, 10, 0), ('nvarchar', 231, 231, 4, 8000, 0, 0), ('datetime', 61, 61, 4, 8, 23, 3);
INSERT INTO sys.tables (name, object_id, schema_id) VALUES ('Customer', 100, 5), ('Order', 101, 5), ('Old', 108, 8);
INSERT INTO sys.views (name, object_id, schema_id) VALUES ('Customer', 102, 1);
INSERT INTO sys.identity_columns (object_id, name, column_id, system_type_id, user_type_id, max_length, seed_value, increment_value) VALUES (100, 'Id', 1, 56, 56, 4, 1, 1);
INSERT INTO sys.columns (object_id, name, column_id, system_type_id, user_type_id, max_length, is_nullable, default_object_id) VALUES
  (100, 'Name', 2, 231, 231, 200, 0, 0), (101, 'Id', 1, 56, 56, 4, 0, 0), (101, 'CustomerId', 2, 56, 56, 4, 0, 0),
  (101, 'Qty', 3, 56, 56, 4, 0, 121), (102, 'Name', 1, 231, 231, 200, 0, 0), (108, 'Id', 1, 56, 56, 4, 0, 0);
INSERT INTO sys.indexes (object_id, name, index_id, type, type_desc, is_unique, is_primary_key, is_unique_constraint) VALUES
  (100, 'PK_Customer', 1, 1, 'CLUSTERED', 1, 1, 0), (100, 'UQ_Customer_Name', 2, 2, 'NONCLUSTERED', 1, 0, 1),
  (101, 'PK_Order', 1, 1, 'CLUSTERED', 1, 1, 0), (101, 'IX_Order_CustomerId', 2, 2, 'NONCLUSTERED', 0, 0, 0), (108, 'PK_Old', 1, 1, 'CLUSTERED', 1, 1, 0);
INSERT INTO sys.index_columns (object_id, index_id, index_column_id, column_id, key_ordinal) VALUES
  (100, 1, 1, 1, 1), (100, 2, 1, 2, 1), (101, 1, 1, 1, 1), (101, 2, 1, 2, 1), (108, 1, 1, 1, 1);
INSERT INTO sys.key_constraints (name, object_id, schema_id, parent_object_id, type, unique_index_id) VALUES
  ('PK_Customer', 110, 5, 100, 'PK', 1), ('UQ_Customer_Name', 111, 5, 100, 'UQ', 2), ('PK_Order', 112, 5, 101, 'PK', 1), ('PK_Old', 118, 8, 108, 'PK', 1);
INSERT INTO sys.foreign_keys (name, object_id, schema_id, parent_object_id, referenced_object_id, key_index_id) VALUES ('FK_Order_Customer', 113, 5, 101, 100, 1);
INSERT INTO sys.foreign_key_columns (constraint_object_id, constraint_column_id, parent_object_id, parent_column_id, referenced_object_id, referenced_column_id) VALUES (113, 1, 101, 2, 100, 1);
INSERT INTO sys.check_constraints (name, object_id, schema_id, parent_object_id, parent_column_id, definition) VALUES ('CK_Order_Qty', 120, 5, 101, 3, '(([Qty]>(0)))');
INSERT INTO sys.default_constraints (name, object_id, schema_id, parent_object_id, parent_column_id, definition) VALUES ('DF_Order_Qty', 121, 5, 101, 3, '((1))');
INSERT INTO sys.procedures (name, object_id, schema_id) VALUES ('AddOrder', 103, 5);
INSERT INTO sys.objects (name, object_id, schema_id, type, type_desc) VALUES ('OrderCount', 104, 5, 'FN', 'SQL_SCALAR_FUNCTION');
INSERT INTO sys.parameters (object_id, name, parameter_id, system_type_id, user_type_id, max_length, is_output) VALUES
  (103, '@CustomerId', 1, 56, 56, 4, 0), (103, '@Qty', 2, 56, 56, 4, 1), (104, '', 0, 56, 56, 4, 1), (104, '@CustomerId', 1, 56, 56, 4, 0);
INSERT INTO sys.sql_modules (object_id, definition) VALUES
  (102, 'CREATE VIEW dbo.Customer AS SELECT Name FROM Sales.Customer'),
  (103, 'CREATE PROCEDURE Sales.AddOrder @CustomerId int, @Qty int OUTPUT AS INSERT INTO Sales.[Order] (CustomerId, Qty) VALUES (@CustomerId, @Qty)'),
  (104, 'CREATE FUNCTION Sales.OrderCount (@CustomerId int) RETURNS int AS BEGIN RETURN (SELECT COUNT(*) FROM Sales.[Order] WHERE CustomerId = @CustomerId) END');
INSERT INTO sys.synonyms (name, object_id, schema_id, base_object_name) VALUES ('Clients', 105, 1, '[Sales].[Customer]');
INSERT INTO sys.sequences (name, object_id, schema_id, start_value, increment, minimum_value, maximum_value, system_type_id, user_type_id) VALUES ('OrderNo', 106, 5, 1, 1, 1, 1000000, 56, 56);
INSERT INTO sys.database_permissions (class, major_id, minor_id, grantee_principal_id, grantor_principal_id, type, permission_name, state) VALUES
  (3, 5, 0, 6, 1, 'SL', 'SELECT', 'G'), (1, 103, 0, 5, 1, 'EX', 'EXECUTE', 'G');
INSERT INTO sys.extended_properties (class, major_id, minor_id, name, value) VALUES
  (0, 0, 0, 'MS_Description', 'The book shop.'), (3, 5, 0, 'MS_Description', 'Selling.'),
  (1, 100, 0, 'MS_Description', 'A buyer.'), (1, 100, 2, 'MS_Description', 'Full name.'), (1, 102, 0, 'MS_Description', 'Buyer names.'),
  (1, 120, 0, 'MS_Description', 'At least one.'), (7, 101, 2, 'MS_Description', 'By buyer.'), (2, 103, 2, 'MS_Description', 'How many.'),
  (1, 108, 0, 'MS_Description', 'Old rows.');";

        private static async Task<IDbObjectModel> Describe(ServerFolder folder)
        {
            using (RepositoryHost host = folder.Connect())
            {
                await host.GetServerAsync(folder.Progress());
                return await host.GetDatabaseAsync("Books", folder.Progress());
            }
        }

        private static IDbObjectModel Member(IDbObjectModel parent, DbObjectType type, string name)
        {
            return parent.Members.GetMembersOfType(type).Single(m => m.Name == name);
        }

        private static string Description(IDbObjectModel model)
        {
            return (string)((SqlExtendedPropertyModel)Member(model, DbObjectType.ExtendedProperty, "MS_Description")).Value;
        }

        [Fact]
        public async Task DatabaseLoadsItsObjectsWithParentsReferencesAndDescriptions()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript, "Books", BooksScript))
            {
                IDbObjectModel books = await Describe(folder);

                Assert.Empty(folder.Errors);
                Assert.Equal("The book shop.", Description(books));
                IDbObjectModel sales = Member(books, DbObjectType.Schema, "Sales");
                Assert.Equal("Selling.", Description(sales));
                SqlTableModel customer = (SqlTableModel)Member(sales, DbObjectType.Table, "Customer");
                Assert.Same(sales, customer.Parent.Object);
                Assert.Equal(new[] { "Id", "Name" }, customer.Columns.Select(c => c.Name));
                SqlColumnModel id = (SqlColumnModel)customer.Columns[0];
                Assert.True(id.IsIdentity);
                Assert.True(id.IsPrimary);
                Assert.Equal("int", id.DataType.Name);
                Assert.Equal("Full name.", Description(customer.Columns[1]));
                Assert.False(((SqlColumnModel)customer.Columns[1]).IsPrimary);

                SqlForeignKeyModel key = (SqlForeignKeyModel)Member(Member(sales, DbObjectType.Table, "Order"), DbObjectType.ForeignKey, "FK_Order_Customer");
                Assert.Same(customer, key.TargetTable.Object);
                Assert.Equal("CustomerId", Assert.Single(key.GetOwnColumns()).Name);
                Assert.Same(id, key.GetReference("FK_ReferencedColumn").Object);

                SqlProcedureModel procedure = (SqlProcedureModel)Member(sales, DbObjectType.Procedure, "AddOrder");
                Assert.StartsWith("CREATE PROCEDURE Sales.AddOrder", procedure.GetCachedString(2, null));
                SqlParameterModel[] parameters = procedure.Members.GetMembersOfType(DbObjectType.Parameter).Cast<SqlParameterModel>().ToArray();
                Assert.Equal(new[] { "@CustomerId", "@Qty" }, parameters.Select(p => p.Name));
                Assert.Equal(System.Data.ParameterDirection.Output, parameters[1].Direction);
                Assert.Equal("int", parameters[1].DataType.Name);
                IDbObjectModel function = Member(sales, DbObjectType.Function, "OrderCount");
                Assert.Equal(System.Data.ParameterDirection.ReturnValue, ((SqlParameterModel)function.Members.GetMembersOfType(DbObjectType.Parameter)[0]).Direction);

                IDbObjectModel dbo = Member(books, DbObjectType.Schema, "dbo");
                Assert.Same(customer, ((SqlSynonymModel)Member(dbo, DbObjectType.Synonym, "Clients")).Target.Object);
                Assert.Equal("CREATE VIEW dbo.Customer AS SELECT Name FROM Sales.Customer", ((SqlViewModel)Member(dbo, DbObjectType.View, "Customer")).GetCachedString(2, null));
                Assert.Equal(1000000m, ((SqlSequenceModel)Member(sales, DbObjectType.Sequence, "OrderNo")).MaxValue);

                SqlUserModel clerk = (SqlUserModel)Member(books, DbObjectType.User, "clerk");
                Assert.Equal("Sales", clerk.DefaultSchema.Name);
                Assert.Equal("clerk_login", clerk.GetReference("Login").Object.Name);
                Assert.Same(clerk, Member(books, DbObjectType.DatabaseRole, "Clerks").GetReference("RoleMember").Object);
                SqlPermissionModel execute = (SqlPermissionModel)Assert.Single(clerk.Permissions);
                Assert.Equal("GRANT EXECUTE", execute.Name);
                Assert.Same(procedure, execute.Target.Object);
                Assert.Same(sales, books.Members.GetMembersOfType(DbObjectType.Permission).Cast<SqlPermissionModel>().Single(p => p.Permission == "SELECT").Target.Object);
            }
        }
    
        /// <summary>
        /// The Archive schema is not read (its owner is a certificate user), so its table, the
        /// table's column, key and description find no parent and are left out without an error.
        /// </summary>
        [Fact]
        public async Task RowsWhoseParentIsNotReadAreLeftOut()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript, "Books", BooksScript))
            {
                IDbObjectModel books = await Describe(folder);

                Assert.Empty(folder.Errors);
                Assert.DoesNotContain(books.Members.GetMembersOfType(DbObjectType.Schema), s => s.Name == "Archive");
                Assert.DoesNotContain(Descendants(books), m => m.Name == "Old" || m.Name == "PK_Old" || (m as SqlExtendedPropertyModel)?.Value as string == "Old rows.");
            }
        }

        /// <summary>
        /// Descriptions of class 1 (objects, columns, constraints), 2 (parameters) and 7 (indexes)
        /// each go to their own object, also where a view and a table share a name.
        /// </summary>
        [Fact]
        public async Task ExtendedPropertiesGoToTheObjectOfTheirClass()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript, "Books", BooksScript))
            {
                IDbObjectModel books = await Describe(folder);
                IDbObjectModel sales = Member(books, DbObjectType.Schema, "Sales");
                IDbObjectModel customerTable = Member(sales, DbObjectType.Table, "Customer");
                IDbObjectModel customerView = Member(Member(books, DbObjectType.Schema, "dbo"), DbObjectType.View, "Customer");
                IDbObjectModel order = Member(sales, DbObjectType.Table, "Order");
                IDbObjectModel procedure = Member(sales, DbObjectType.Procedure, "AddOrder");

                Assert.Equal("A buyer.", Description(customerTable));
                Assert.Equal("Buyer names.", Description(customerView));
                Assert.Equal("Full name.", Description(Member(customerTable, DbObjectType.Column, "Name")));
                Assert.False(Member(customerView, DbObjectType.Column, "Name").Members.HasMemberOfType(DbObjectType.ExtendedProperty));
                Assert.Equal("At least one.", Description(Member(order, DbObjectType.CheckConstraint, "CK_Order_Qty")));
                Assert.Equal("By buyer.", Description(Member(order, DbObjectType.Index, "IX_Order_CustomerId")));
                Assert.Equal("How many.", Description(Member(procedure, DbObjectType.Parameter, "@Qty")));
                Assert.False(Member(procedure, DbObjectType.Parameter, "@CustomerId").Members.HasMemberOfType(DbObjectType.ExtendedProperty));
                Assert.False(order.Members.HasMemberOfType(DbObjectType.ExtendedProperty));
            }
        }

        /// <summary>
        /// A primary or unique key row gives an index and a key that refer to each other, a plain
        /// index row only an index; checks and defaults become constraints of the table.
        /// </summary>
        [Fact]
        public async Task IndexRowsBecomeIndexesKeysAndConstraints()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript, "Books", BooksScript))
            {
                IDbObjectModel sales = Member(await Describe(folder), DbObjectType.Schema, "Sales");
                SqlTableModel customer = (SqlTableModel)Member(sales, DbObjectType.Table, "Customer");
                SqlTableModel order = (SqlTableModel)Member(sales, DbObjectType.Table, "Order");

                SqlUniqueKeyModel primary = (SqlUniqueKeyModel)Member(customer, DbObjectType.UniqueKey, "PK_Customer");
                SqlRelationalIndexModel primaryIndex = (SqlRelationalIndexModel)Member(customer, DbObjectType.Index, "PK_Customer");
                Assert.True(primary.IsPrimary);
                Assert.Same(primary, customer.PrimaryKey);
                Assert.True(primaryIndex.IsClustered);
                Assert.Same(primary, primaryIndex.RelatedKey.Object);
                Assert.Same(primaryIndex, primary.GetReference("Key_RelatedIndex").Object);
                Assert.Equal("Id", Assert.Single(primary.Columns).Name);
                SqlUniqueKeyModel unique = (SqlUniqueKeyModel)Member(customer, DbObjectType.UniqueKey, "UQ_Customer_Name");
                Assert.False(unique.IsPrimary);
                Assert.Equal("Name", Assert.Single(unique.Columns).Name);
                Assert.False(((SqlRelationalIndexModel)Member(customer, DbObjectType.Index, "UQ_Customer_Name")).IsClustered);

                SqlRelationalIndexModel index = (SqlRelationalIndexModel)Member(order, DbObjectType.Index, "IX_Order_CustomerId");
                Assert.Null(index.RelatedKey);
                Assert.Equal(new[] { "PK_Order" }, order.Members.GetMembersOfType(DbObjectType.UniqueKey).Select(k => k.Name));
                Assert.Equal("([Qty]>(0))", ((SqlCheckConstraintModel)Member(order, DbObjectType.CheckConstraint, "CK_Order_Qty")).LogicalExpression);
                Assert.Equal("(1)", ((SqlDefaultConstraintModel)Member(order, DbObjectType.DefaultConstraint, "DF_Order_Qty")).Expression);
            }
        }

        private static System.Collections.Generic.IEnumerable<IDbObjectModel> Descendants(IDbObjectModel model)
        {
            return model.Members.SelectMany(m => new[] { m }.Concat(Descendants(m)));
        }
}
}
