-- The Shop database of the sample server SAMPLE: customers and orders in schema Sales, with
-- keys, indexes, defaults, checks, a view, procedures, a function, a trigger, a synonym, a
-- sequence, a user, a role and descriptions. Object ids: tables 1001-1004, keys 101x, foreign
-- keys 102x, defaults 103x, checks 104x, view 1051, procedures 106x, function 1071, trigger 1081.
-- usp_CustomerBalance (1063) is created WITH ENCRYPTION: sys.sql_modules has no text for it, and
-- sys.sysobjvalues holds its text encrypted as SQL Server stores it (family_guid in server.sql).

INSERT INTO sys.schemas (name, schema_id, principal_id) VALUES ('dbo', 1, 1), ('guest', 2, 2), ('INFORMATION_SCHEMA', 3, 3), ('sys', 4, 4);

INSERT INTO sys.database_principals (name, principal_id, type, type_desc, default_schema_name, create_date, modify_date, owning_principal_id, sid, is_fixed_role) VALUES
  ('public', 0, 'R', 'DATABASE_ROLE', NULL, '2003-04-08 09:10:42.287', '2009-04-13 12:59:14.467', 1, X'01050000000000090400000083741B006749C04BA943C02702F2A762', 0),
  ('dbo', 1, 'S', 'SQL_USER', 'dbo', '2003-04-08 09:10:42.317', '2003-04-08 09:10:42.317', NULL, X'01', 0),
  ('guest', 2, 'S', 'SQL_USER', 'guest', '2003-04-08 09:10:42.333', '2003-04-08 09:10:42.333', NULL, X'00', 0),
  ('INFORMATION_SCHEMA', 3, 'S', 'SQL_USER', NULL, '2009-04-13 12:59:11.953', '2009-04-13 12:59:11.953', NULL, NULL, 0),
  ('sys', 4, 'S', 'SQL_USER', NULL, '2009-04-13 12:59:11.953', '2009-04-13 12:59:11.953', NULL, NULL, 0),
  ('db_owner', 16384, 'R', 'DATABASE_ROLE', NULL, '2003-04-08 09:10:42.333', '2009-04-13 12:59:14.467', 1, X'01050000000000090400000000000000000000000000000000400000', 1),
  ('db_datareader', 16390, 'R', 'DATABASE_ROLE', NULL, '2003-04-08 09:10:42.333', '2009-04-13 12:59:14.467', 1, X'01050000000000090400000000000000000000000000000006400000', 1);

INSERT INTO sys.database_role_members (role_principal_id, member_principal_id) VALUES (16384, 1);

INSERT INTO sys.filegroups (name, data_space_id, is_default) VALUES ('PRIMARY', 1, 1);

INSERT INTO sys.types (name, system_type_id, user_type_id, schema_id, principal_id, max_length, precision, scale, collation_name, is_nullable) VALUES
  ('bigint', 127, 127, 4, NULL, 8, 19, 0, NULL, 1),
  ('bit', 104, 104, 4, NULL, 1, 1, 0, NULL, 1),
  ('date', 40, 40, 4, NULL, 3, 10, 0, NULL, 1),
  ('datetime', 61, 61, 4, NULL, 8, 23, 3, NULL, 1),
  ('decimal', 106, 106, 4, NULL, 17, 38, 38, NULL, 1),
  ('int', 56, 56, 4, NULL, 4, 10, 0, NULL, 1),
  ('money', 60, 60, 4, NULL, 8, 19, 4, NULL, 1),
  ('nchar', 239, 239, 4, NULL, 8000, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1),
  ('nvarchar', 231, 231, 4, NULL, 8000, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1),
  ('smallint', 52, 52, 4, NULL, 2, 5, 0, NULL, 1),
  ('sysname', 231, 256, 4, NULL, 256, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0),
  ('tinyint', 48, 48, 4, NULL, 1, 3, 0, NULL, 1),
  ('uniqueidentifier', 36, 36, 4, NULL, 16, 0, 0, NULL, 1),
  ('varbinary', 165, 165, 4, NULL, 8000, 0, 0, NULL, 1),
  ('varchar', 167, 167, 4, NULL, 8000, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1),
  ('xml', 241, 241, 4, NULL, -1, 0, 0, NULL, 1);

INSERT INTO sys.schemas (name, schema_id, principal_id) VALUES ('Sales', 5, 1);

INSERT INTO sys.database_principals (name, principal_id, type, type_desc, default_schema_name, create_date, modify_date, owning_principal_id, sid, is_fixed_role, authentication_type, authentication_type_desc) VALUES
  ('shop_app', 5, 'S', 'SQL_USER', 'Sales', '2024-01-15 10:26:00.000', '2024-01-15 10:26:00.000', NULL, X'5C1E0F2A9B7D4E3F8A6C1B2D3E4F5A6B', 0, 1, 'INSTANCE'),
  ('SalesReaders', 6, 'R', 'DATABASE_ROLE', NULL, '2024-01-15 10:27:00.000', '2024-01-15 10:27:00.000', 1, X'0105000000000009040000007D3A2C1B9E8F4A6B8C7D6E5F4A3B2C1D', 0, 0, 'NONE');

INSERT INTO sys.database_role_members (role_principal_id, member_principal_id) VALUES (6, 5);

INSERT INTO sys.database_permissions (class, class_desc, major_id, minor_id, grantee_principal_id, grantor_principal_id, type, permission_name, state, state_desc) VALUES
  (0, 'DATABASE', 0, 0, 5, 1, 'CO', 'CONNECT', 'G', 'GRANT'),
  (3, 'SCHEMA', 5, 0, 6, 1, 'SL', 'SELECT', 'G', 'GRANT'),
  (1, 'OBJECT_OR_COLUMN', 1061, 0, 5, 1, 'EX', 'EXECUTE', 'G', 'GRANT'),
  (1, 'OBJECT_OR_COLUMN', 1004, 0, 6, 1, 'SL', 'SELECT', 'D', 'DENY');

INSERT INTO sys.database_files (file_id, type, type_desc, data_space_id, name, physical_name, state, state_desc, size, max_size, growth, is_percent_growth, space_used) VALUES
  (1, 0, 'ROWS', 1, 'Shop', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\Shop.mdf', 0, 'ONLINE', 640, -1, 128, 0, 312),
  (2, 1, 'LOG', 0, 'Shop_log', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\Shop_log.ldf', 0, 'ONLINE', 128, 268435456, 10, 1, 40);

-- Tables and their columns
INSERT INTO sys.tables (name, object_id, schema_id, create_date, modify_date, max_column_id_used, lob_data_space_id) VALUES
  ('Customer', 1001, 5, '2024-01-15 10:30:00.000', '2024-01-15 10:30:00.000', 4, 0),
  ('Order', 1002, 5, '2024-01-15 10:30:01.000', '2024-02-01 09:00:00.000', 5, 0),
  ('OrderLine', 1003, 5, '2024-01-15 10:30:02.000', '2024-01-15 10:30:02.000', 6, 0),
  ('AuditLog', 1004, 1, '2024-01-15 10:30:03.000', '2024-01-15 10:30:03.000', 4, 1);

INSERT INTO sys.identity_columns (object_id, name, column_id, system_type_id, user_type_id, max_length, precision, scale, is_nullable, seed_value, increment_value, last_value) VALUES
  (1001, 'CustomerID', 1, 56, 56, 4, 10, 0, 0, 1, 1, 3),
  (1002, 'OrderID', 1, 56, 56, 4, 10, 0, 0, 1000, 1, 1003),
  (1004, 'AuditID', 1, 127, 127, 8, 19, 0, 0, 1, 1, 4);

INSERT INTO sys.computed_columns (object_id, name, column_id, system_type_id, user_type_id, max_length, precision, scale, definition, is_persisted) VALUES
  (1003, 'LineTotal', 6, 60, 60, 8, 19, 4, '([Quantity]*[Price])', 0);

INSERT INTO sys.columns (object_id, name, column_id, system_type_id, user_type_id, max_length, precision, scale, collation_name, is_nullable, default_object_id) VALUES
  (1001, 'Name', 2, 231, 231, 200, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0, 0),
  (1001, 'Email', 3, 231, 231, 400, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0),
  (1001, 'CreatedAt', 4, 61, 61, 8, 23, 3, NULL, 0, 1031),
  (1002, 'CustomerID', 2, 56, 56, 4, 10, 0, NULL, 0, 0),
  (1002, 'OrderDate', 3, 61, 61, 8, 23, 3, NULL, 0, 1032),
  (1002, 'Status', 4, 48, 48, 1, 3, 0, NULL, 0, 1033),
  (1002, 'Total', 5, 60, 60, 8, 19, 4, NULL, 1, 0),
  (1003, 'OrderID', 1, 56, 56, 4, 10, 0, NULL, 0, 0),
  (1003, 'LineNo', 2, 52, 52, 2, 5, 0, NULL, 0, 0),
  (1003, 'Product', 3, 231, 231, 200, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0, 0),
  (1003, 'Quantity', 4, 56, 56, 4, 10, 0, NULL, 0, 0),
  (1003, 'Price', 5, 60, 60, 8, 19, 4, NULL, 0, 0),
  (1004, 'TableName', 2, 231, 256, 256, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0, 0),
  (1004, 'ChangedAt', 3, 61, 61, 8, 23, 3, NULL, 0, 0),
  (1004, 'Note', 4, 231, 231, -1, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 1, 0),
  (1051, 'CustomerID', 1, 56, 56, 4, 10, 0, NULL, 0, 0),
  (1051, 'Name', 2, 231, 231, 200, 0, 0, 'SQL_Latin1_General_CP1_CI_AS', 0, 0),
  (1051, 'OrderID', 3, 56, 56, 4, 10, 0, NULL, 0, 0),
  (1051, 'OrderDate', 4, 61, 61, 8, 23, 3, NULL, 0, 0),
  (1051, 'Total', 5, 60, 60, 8, 19, 4, NULL, 1, 0);

-- Keys, indexes and statistics
INSERT INTO sys.indexes (object_id, name, index_id, type, type_desc, is_unique, data_space_id, is_primary_key, is_unique_constraint, fill_factor) VALUES
  (1001, 'PK_Customer', 1, 1, 'CLUSTERED', 1, 1, 1, 0, 0),
  (1001, 'UQ_Customer_Email', 2, 2, 'NONCLUSTERED', 1, 1, 0, 1, 0),
  (1002, 'PK_Order', 1, 1, 'CLUSTERED', 1, 1, 1, 0, 0),
  (1002, 'IX_Order_CustomerID', 2, 2, 'NONCLUSTERED', 0, 1, 0, 0, 90),
  (1003, 'PK_OrderLine', 1, 1, 'CLUSTERED', 1, 1, 1, 0, 0),
  (1003, 'IX_OrderLine_Product', 2, 2, 'NONCLUSTERED', 0, 1, 0, 0, 0),
  (1004, 'PK_AuditLog', 1, 1, 'CLUSTERED', 1, 1, 1, 0, 0);

INSERT INTO sys.index_columns (object_id, index_id, index_column_id, column_id, key_ordinal, is_descending_key, is_included_column) VALUES
  (1001, 1, 1, 1, 1, 0, 0), (1001, 2, 1, 3, 1, 0, 0),
  (1002, 1, 1, 1, 1, 0, 0), (1002, 2, 1, 2, 1, 0, 0),
  (1003, 1, 1, 1, 1, 0, 0), (1003, 1, 2, 2, 2, 0, 0), (1003, 2, 1, 3, 1, 0, 0), (1003, 2, 2, 5, 0, 0, 1),
  (1004, 1, 1, 1, 1, 1, 0);

INSERT INTO sys.key_constraints (name, object_id, schema_id, parent_object_id, type, type_desc, create_date, modify_date, unique_index_id) VALUES
  ('PK_Customer', 1011, 5, 1001, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2024-01-15 10:30:00.000', '2024-01-15 10:30:00.000', 1),
  ('UQ_Customer_Email', 1012, 5, 1001, 'UQ', 'UNIQUE_CONSTRAINT', '2024-01-15 10:30:00.000', '2024-01-15 10:30:00.000', 2),
  ('PK_Order', 1013, 5, 1002, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2024-01-15 10:30:01.000', '2024-01-15 10:30:01.000', 1),
  ('PK_OrderLine', 1014, 5, 1003, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2024-01-15 10:30:02.000', '2024-01-15 10:30:02.000', 1),
  ('PK_AuditLog', 1015, 1, 1004, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2024-01-15 10:30:03.000', '2024-01-15 10:30:03.000', 1);

INSERT INTO sys.foreign_keys (name, object_id, schema_id, parent_object_id, create_date, modify_date, referenced_object_id, key_index_id, delete_referential_action, delete_referential_action_desc) VALUES
  ('FK_Order_Customer', 1021, 5, 1002, '2024-01-15 10:30:01.000', '2024-01-15 10:30:01.000', 1001, 1, 0, 'NO_ACTION'),
  ('FK_OrderLine_Order', 1022, 5, 1003, '2024-01-15 10:30:02.000', '2024-01-15 10:30:02.000', 1002, 1, 1, 'CASCADE');

INSERT INTO sys.foreign_key_columns (constraint_object_id, constraint_column_id, parent_object_id, parent_column_id, referenced_object_id, referenced_column_id) VALUES
  (1021, 1, 1002, 2, 1001, 1), (1022, 1, 1003, 1, 1002, 1);

INSERT INTO sys.default_constraints (name, object_id, schema_id, parent_object_id, parent_column_id, definition, create_date, modify_date) VALUES
  ('DF_Customer_CreatedAt', 1031, 5, 1001, 4, '(getdate())', '2024-01-15 10:30:00.000', '2024-01-15 10:30:00.000'),
  ('DF_Order_OrderDate', 1032, 5, 1002, 3, '(getdate())', '2024-01-15 10:30:01.000', '2024-01-15 10:30:01.000'),
  ('DF_Order_Status', 1033, 5, 1002, 4, '((0))', '2024-01-15 10:30:01.000', '2024-01-15 10:30:01.000');

INSERT INTO sys.check_constraints (name, object_id, schema_id, parent_object_id, parent_column_id, definition, create_date, modify_date) VALUES
  ('CK_Order_Status', 1041, 5, 1002, 4, '([Status]>=(0) AND [Status]<=(3))', '2024-01-15 10:30:01.000', '2024-01-15 10:30:01.000'),
  ('CK_OrderLine_Quantity', 1042, 5, 1003, 4, '([Quantity]>(0))', '2024-01-15 10:30:02.000', '2024-01-15 10:30:02.000');

INSERT INTO sys.stats (object_id, name, stats_id, auto_created, user_created, no_recompute, last_updated) VALUES
  (1001, 'PK_Customer', 1, 0, 0, 0, '2024-03-01 02:10:00.000'), (1001, 'UQ_Customer_Email', 2, 0, 0, 0, '2024-03-01 02:10:00.000'),
  (1002, 'PK_Order', 1, 0, 0, 0, '2024-03-01 02:10:00.000'), (1002, 'IX_Order_CustomerID', 2, 0, 0, 0, '2024-03-01 02:10:00.000'),
  (1002, 'ST_Order_OrderDate', 3, 0, 1, 1, '2024-03-01 02:11:00.000'),
  (1003, 'PK_OrderLine', 1, 0, 0, 0, '2024-03-01 02:10:00.000'), (1003, 'IX_OrderLine_Product', 2, 0, 0, 0, '2024-03-01 02:10:00.000'),
  (1004, 'PK_AuditLog', 1, 0, 0, 0, '2024-03-01 02:10:00.000');

INSERT INTO sys.stats_columns (object_id, stats_id, stats_column_id, column_id) VALUES
  (1001, 1, 1, 1), (1001, 2, 1, 3), (1002, 1, 1, 1), (1002, 2, 1, 2), (1002, 3, 1, 3),
  (1003, 1, 1, 1), (1003, 1, 2, 2), (1003, 2, 1, 3), (1004, 1, 1, 1);

INSERT INTO sys.partitions (partition_id, object_id, index_id, partition_number, hobt_id, rows) VALUES
  (72057594039042048, 1001, 1, 1, 72057594039042048, 3), (72057594039107584, 1002, 1, 1, 72057594039107584, 4),
  (72057594039173120, 1003, 1, 1, 72057594039173120, 7), (72057594039238656, 1004, 1, 1, 72057594039238656, 4);

INSERT INTO sys.dm_db_partition_stats (partition_id, object_id, index_id, partition_number, used_page_count, reserved_page_count, row_count) VALUES
  (72057594039042048, 1001, 1, 1, 2, 9, 3), (72057594039107584, 1002, 1, 1, 2, 9, 4),
  (72057594039173120, 1003, 1, 1, 2, 9, 7), (72057594039238656, 1004, 1, 1, 2, 9, 4);

-- View, procedures, function, trigger
INSERT INTO sys.views (name, object_id, schema_id, create_date, modify_date) VALUES
  ('vCustomerOrders', 1051, 5, '2024-01-15 10:31:00.000', '2024-01-15 10:31:00.000');

INSERT INTO sys.procedures (name, object_id, schema_id, create_date, modify_date) VALUES
  ('usp_GetCustomerOrders', 1061, 5, '2024-01-15 10:32:00.000', '2024-01-15 10:32:00.000'),
  ('usp_AddOrder', 1062, 5, '2024-01-15 10:32:10.000', '2024-02-01 09:00:00.000'),
  ('usp_CustomerBalance', 1063, 5, '2024-01-15 10:32:20.000', '2024-01-15 10:32:20.000');

INSERT INTO sys.objects (name, object_id, schema_id, type, type_desc, create_date, modify_date) VALUES
  ('ufn_OrderTotal', 1071, 5, 'FN', 'SQL_SCALAR_FUNCTION', '2024-01-15 10:33:00.000', '2024-01-15 10:33:00.000');

INSERT INTO sys.triggers (name, object_id, parent_class, parent_class_desc, parent_id, create_date, modify_date) VALUES
  ('trg_Order_Audit', 1081, 1, 'OBJECT_OR_COLUMN', 1002, '2024-01-15 10:34:00.000', '2024-01-15 10:34:00.000');

INSERT INTO sys.trigger_events (object_id, type, type_desc, is_first, is_last) VALUES
  (1081, 1, 'INSERT', 0, 0), (1081, 2, 'UPDATE', 0, 0);

INSERT INTO sys.parameters (object_id, name, parameter_id, system_type_id, user_type_id, max_length, precision, scale, is_output) VALUES
  (1061, '@CustomerID', 1, 56, 56, 4, 10, 0, 0),
  (1061, '@Since', 2, 61, 61, 8, 23, 3, 0),
  (1062, '@CustomerID', 1, 56, 56, 4, 10, 0, 0),
  (1062, '@Total', 2, 60, 60, 8, 19, 4, 0),
  (1062, '@OrderID', 3, 56, 56, 4, 10, 0, 1),
  (1063, '@CustomerID', 1, 56, 56, 4, 10, 0, 0),
  (1071, '', 0, 60, 60, 8, 19, 4, 1),
  (1071, '@OrderID', 1, 56, 56, 4, 10, 0, 0);

INSERT INTO sys.sql_modules (object_id, definition) VALUES
  (1051, 'CREATE VIEW Sales.vCustomerOrders
AS
SELECT c.CustomerID, c.Name, o.OrderID, o.OrderDate, o.Total
FROM Sales.Customer c
JOIN Sales.[Order] o ON o.CustomerID = c.CustomerID'),
  (1061, 'CREATE PROCEDURE Sales.usp_GetCustomerOrders
  @CustomerID int,
  @Since datetime = NULL
AS
SELECT OrderID, OrderDate, Total
FROM Sales.[Order]
WHERE CustomerID = @CustomerID AND (@Since IS NULL OR OrderDate >= @Since)
ORDER BY OrderDate'),
  (1062, 'CREATE PROCEDURE Sales.usp_AddOrder
  @CustomerID int,
  @Total money,
  @OrderID int OUTPUT
AS
INSERT INTO Sales.[Order] (CustomerID, Total) VALUES (@CustomerID, @Total);
SET @OrderID = SCOPE_IDENTITY();'),
  (1063, NULL),
  (1071, 'CREATE FUNCTION Sales.ufn_OrderTotal (@OrderID int)
RETURNS money
AS
BEGIN
  RETURN (SELECT SUM(Quantity * Price) FROM Sales.OrderLine WHERE OrderID = @OrderID);
END'),
  (1081, 'CREATE TRIGGER Sales.trg_Order_Audit ON Sales.[Order]
AFTER INSERT, UPDATE
AS
INSERT INTO dbo.AuditLog (TableName, ChangedAt, Note)
SELECT ''Order'', GETDATE(), ''Order '' + CAST(OrderID AS nvarchar(10)) FROM inserted;');

INSERT INTO sys.sysobjvalues (valclass, objid, subobjid, imageval) VALUES
  (1, 1063, 1, X'D5FCC57B7F60EA44F547809B75D3C0C36E87FD2E0515C12B5BCA503903B9FB53D06E8968F066891C87FD704F12162374E984E6D482FE6FC005086A76138A487BBEDB05EF07E609CBE2E7D3EEE53E79B4D51E7AAB1E633E1E2B6B419B2B743227FAA48A114838B35DA9B2F98F864FAA0706AAFA69F7447D51D66B7B62F085E7FE9B12D1C1A9E49652DA803F89316649A43444F3605413762EED8503EA2F3DAEFCFEF3C790DCEC66737EF0E6DD7BC28224979951A56A5A49DE4411B00D9BC2F0FAAED0F8D546E4230FFAA705D4DFB1CCB9D2F04B49322A1E37224A69C3139025D911A403058525798178D4B4A3BE66D70CE75465916ADD069EA046F4DEBE969655CA0390B44B3796E59006C3839F52FE97E1FA0349C791207806F473D49CDA65DEB12A4F26FA27C7603E0E8528E61C249B7ABE06B7F1D3443645738F63C25824EF1C9E81BDC859ACF3742DB065532D95C32F64A6F1A003B75583BA443467CA3443F8FBC1165732A53365756E2B5CFAB6D7840478EA49326D53E162563FB6214190E8C0980C268481B773D55EA98E39049A2C8A73C74019C05ACC5AE0A05779984B66AE00B1274D01B0218A2FFF65E930AF0C121059B7929AAF0D10F5040F15339F6553757914FA1ED9C03428211E671F31DE7A65A961F699EE915EFB1F152703453B259FB99D26A4226BA757794A1F3A364D7CDE79B295DA57DD04B19351BE94C5C8E6A40E0729F33B3A6A19FCA96A4AE37451B375600A0F264255');

-- Synonym and sequence
INSERT INTO sys.synonyms (name, object_id, schema_id, create_date, modify_date, base_object_name) VALUES
  ('Customers', 1091, 1, '2024-01-15 10:35:00.000', '2024-01-15 10:35:00.000', '[Sales].[Customer]');

INSERT INTO sys.sequences (name, object_id, schema_id, create_date, modify_date, start_value, increment, minimum_value, maximum_value, is_cycling, is_cached, system_type_id, user_type_id, precision, scale, current_value) VALUES
  ('OrderNumbers', 1095, 5, '2024-01-15 10:36:00.000', '2024-01-15 10:36:00.000', 1000, 1, -9223372036854775808, 9223372036854775807, 0, 1, 127, 127, 19, 0, 1003);

-- Descriptions
INSERT INTO sys.extended_properties (class, class_desc, major_id, minor_id, name, value) VALUES
  (0, 'DATABASE', 0, 0, 'MS_Description', 'Customers and orders of the sample shop.'),
  (0, 'DATABASE', 0, 0, 'SchemaVersion', 3),
  (3, 'SCHEMA', 5, 0, 'MS_Description', 'What the shop sells and to whom.'),
  (1, 'OBJECT_OR_COLUMN', 1001, 0, 'MS_Description', 'A customer of the shop.'),
  (1, 'OBJECT_OR_COLUMN', 1001, 3, 'MS_Description', 'Where the customer gets mail.'),
  (1, 'OBJECT_OR_COLUMN', 1002, 0, 'MS_Description', 'An order a customer placed.'),
  (1, 'OBJECT_OR_COLUMN', 1041, 0, 'MS_Description', 'Status runs from 0 (new) to 3 (shipped).'),
  (1, 'OBJECT_OR_COLUMN', 1051, 0, 'MS_Description', 'Customers with their orders.'),
  (1, 'OBJECT_OR_COLUMN', 1061, 0, 'MS_Description', 'Lists the orders of one customer.'),
  (2, 'PARAMETER', 1061, 1, 'MS_Description', 'The customer whose orders are listed.'),
  (7, 'INDEX', 1002, 2, 'MS_Description', 'Finds the orders of a customer.'),
  (4, 'DATABASE_PRINCIPAL', 6, 0, 'MS_Description', 'May read the Sales schema.');
