-- The Staff database of the sample server SAMPLE: departments and employees in schema HR.
-- Object ids: tables 2001-2002, keys 201x, foreign key 2021, default 2031, check 2041, view 2051,
-- procedure 2061, function 2071.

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
  ('nchar', 239, 239, 4, NULL, 8000, 0, 0, 'Latin1_General_CI_AS', 1),
  ('nvarchar', 231, 231, 4, NULL, 8000, 0, 0, 'Latin1_General_CI_AS', 1),
  ('smallint', 52, 52, 4, NULL, 2, 5, 0, NULL, 1),
  ('sysname', 231, 256, 4, NULL, 256, 0, 0, 'Latin1_General_CI_AS', 0),
  ('tinyint', 48, 48, 4, NULL, 1, 3, 0, NULL, 1),
  ('uniqueidentifier', 36, 36, 4, NULL, 16, 0, 0, NULL, 1),
  ('varbinary', 165, 165, 4, NULL, 8000, 0, 0, NULL, 1),
  ('varchar', 167, 167, 4, NULL, 8000, 0, 0, 'Latin1_General_CI_AS', 1),
  ('xml', 241, 241, 4, NULL, -1, 0, 0, NULL, 1);

INSERT INTO sys.schemas (name, schema_id, principal_id) VALUES ('HR', 5, 6);

INSERT INTO sys.database_principals (name, principal_id, type, type_desc, default_schema_name, create_date, modify_date, owning_principal_id, sid, is_fixed_role, authentication_type, authentication_type_desc) VALUES
  ('staff_reader', 5, 'S', 'SQL_USER', 'HR', '2024-02-20 14:06:00.000', '2024-02-20 14:06:00.000', NULL, X'9D2E4F6A8B0C1D3E5F7A9B1C3D5E7F90', 0, 0, 'NONE'),
  ('HRAdmins', 6, 'R', 'DATABASE_ROLE', NULL, '2024-02-20 14:06:30.000', '2024-02-20 14:06:30.000', 1, X'01050000000000090400000011AA22BB33CC44DD55EE66FF77008899', 0, 0, 'NONE');

INSERT INTO sys.database_role_members (role_principal_id, member_principal_id) VALUES (16390, 5), (6, 1);

INSERT INTO sys.database_files (file_id, type, type_desc, data_space_id, name, physical_name, state, state_desc, size, max_size, growth, is_percent_growth, space_used) VALUES
  (1, 0, 'ROWS', 1, 'Staff', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\Staff.mdf', 0, 'ONLINE', 384, -1, 128, 0, 200),
  (2, 1, 'LOG', 0, 'Staff_log', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\Staff_log.ldf', 0, 'ONLINE', 96, 268435456, 10, 1, 20);

INSERT INTO sys.tables (name, object_id, schema_id, create_date, modify_date, max_column_id_used) VALUES
  ('Department', 2001, 5, '2024-02-20 14:10:00.000', '2024-02-20 14:10:00.000', 2),
  ('Employee', 2002, 5, '2024-02-20 14:10:01.000', '2024-02-20 14:10:01.000', 6);

INSERT INTO sys.identity_columns (object_id, name, column_id, system_type_id, user_type_id, max_length, precision, scale, is_nullable, seed_value, increment_value, last_value) VALUES
  (2002, 'EmployeeID', 1, 56, 56, 4, 10, 0, 0, 1, 1, 12);

INSERT INTO sys.columns (object_id, name, column_id, system_type_id, user_type_id, max_length, precision, scale, collation_name, is_nullable, default_object_id) VALUES
  (2001, 'DepartmentID', 1, 52, 52, 2, 5, 0, NULL, 0, 0),
  (2001, 'Name', 2, 231, 231, 100, 0, 0, 'Latin1_General_CI_AS', 0, 0),
  (2002, 'FirstName', 2, 231, 231, 100, 0, 0, 'Latin1_General_CI_AS', 0, 0),
  (2002, 'LastName', 3, 231, 231, 100, 0, 0, 'Latin1_General_CI_AS', 0, 0),
  (2002, 'DepartmentID', 4, 52, 52, 2, 5, 0, NULL, 0, 0),
  (2002, 'HireDate', 5, 40, 40, 3, 10, 0, NULL, 0, 2031),
  (2002, 'Salary', 6, 60, 60, 8, 19, 4, NULL, 1, 0),
  (2051, 'EmployeeID', 1, 56, 56, 4, 10, 0, NULL, 0, 0),
  (2051, 'FullName', 2, 231, 231, 202, 0, 0, 'Latin1_General_CI_AS', 0, 0),
  (2051, 'Department', 3, 231, 231, 100, 0, 0, 'Latin1_General_CI_AS', 0, 0);

INSERT INTO sys.indexes (object_id, name, index_id, type, type_desc, is_unique, data_space_id, is_primary_key, is_unique_constraint) VALUES
  (2001, 'PK_Department', 1, 1, 'CLUSTERED', 1, 1, 1, 0),
  (2001, 'UQ_Department_Name', 2, 2, 'NONCLUSTERED', 1, 1, 0, 1),
  (2002, 'PK_Employee', 1, 1, 'CLUSTERED', 1, 1, 1, 0),
  (2002, 'IX_Employee_LastName', 2, 2, 'NONCLUSTERED', 0, 1, 0, 0);

INSERT INTO sys.index_columns (object_id, index_id, index_column_id, column_id, key_ordinal, is_descending_key, is_included_column) VALUES
  (2001, 1, 1, 1, 1, 0, 0), (2001, 2, 1, 2, 1, 0, 0), (2002, 1, 1, 1, 1, 0, 0), (2002, 2, 1, 3, 1, 0, 0), (2002, 2, 2, 2, 2, 0, 0);

INSERT INTO sys.key_constraints (name, object_id, schema_id, parent_object_id, type, type_desc, create_date, modify_date, unique_index_id) VALUES
  ('PK_Department', 2011, 5, 2001, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2024-02-20 14:10:00.000', '2024-02-20 14:10:00.000', 1),
  ('UQ_Department_Name', 2012, 5, 2001, 'UQ', 'UNIQUE_CONSTRAINT', '2024-02-20 14:10:00.000', '2024-02-20 14:10:00.000', 2),
  ('PK_Employee', 2013, 5, 2002, 'PK', 'PRIMARY_KEY_CONSTRAINT', '2024-02-20 14:10:01.000', '2024-02-20 14:10:01.000', 1);

INSERT INTO sys.foreign_keys (name, object_id, schema_id, parent_object_id, create_date, modify_date, referenced_object_id, key_index_id) VALUES
  ('FK_Employee_Department', 2021, 5, 2002, '2024-02-20 14:10:01.000', '2024-02-20 14:10:01.000', 2001, 1);

INSERT INTO sys.foreign_key_columns (constraint_object_id, constraint_column_id, parent_object_id, parent_column_id, referenced_object_id, referenced_column_id) VALUES
  (2021, 1, 2002, 4, 2001, 1);

INSERT INTO sys.default_constraints (name, object_id, schema_id, parent_object_id, parent_column_id, definition, create_date, modify_date) VALUES
  ('DF_Employee_HireDate', 2031, 5, 2002, 5, '(CONVERT([date],getdate()))', '2024-02-20 14:10:01.000', '2024-02-20 14:10:01.000');

INSERT INTO sys.check_constraints (name, object_id, schema_id, parent_object_id, parent_column_id, definition, create_date, modify_date) VALUES
  ('CK_Employee_Salary', 2041, 5, 2002, 6, '([Salary]>(0))', '2024-02-20 14:10:01.000', '2024-02-20 14:10:01.000');

INSERT INTO sys.stats (object_id, name, stats_id, auto_created, user_created, no_recompute, last_updated) VALUES
  (2001, 'PK_Department', 1, 0, 0, 0, '2024-03-01 02:20:00.000'), (2001, 'UQ_Department_Name', 2, 0, 0, 0, '2024-03-01 02:20:00.000'),
  (2002, 'PK_Employee', 1, 0, 0, 0, '2024-03-01 02:20:00.000'), (2002, 'IX_Employee_LastName', 2, 0, 0, 0, '2024-03-01 02:20:00.000');

INSERT INTO sys.stats_columns (object_id, stats_id, stats_column_id, column_id) VALUES
  (2001, 1, 1, 1), (2001, 2, 1, 2), (2002, 1, 1, 1), (2002, 2, 1, 3), (2002, 2, 2, 2);

INSERT INTO sys.partitions (partition_id, object_id, index_id, partition_number, hobt_id, rows) VALUES
  (72057594040090624, 2001, 1, 1, 72057594040090624, 3), (72057594040156160, 2002, 1, 1, 72057594040156160, 12);

INSERT INTO sys.dm_db_partition_stats (partition_id, object_id, index_id, partition_number, used_page_count, reserved_page_count, row_count) VALUES
  (72057594040090624, 2001, 1, 1, 2, 9, 3), (72057594040156160, 2002, 1, 1, 2, 9, 12);

INSERT INTO sys.views (name, object_id, schema_id, create_date, modify_date) VALUES
  ('vEmployees', 2051, 5, '2024-02-20 14:11:00.000', '2024-02-20 14:11:00.000');

INSERT INTO sys.procedures (name, object_id, schema_id, create_date, modify_date) VALUES
  ('usp_AddEmployee', 2061, 5, '2024-02-20 14:12:00.000', '2024-02-20 14:12:00.000');

INSERT INTO sys.objects (name, object_id, schema_id, type, type_desc, create_date, modify_date) VALUES
  ('ufn_EmployeesOf', 2071, 5, 'IF', 'SQL_INLINE_TABLE_VALUED_FUNCTION', '2024-02-20 14:13:00.000', '2024-02-20 14:13:00.000');

INSERT INTO sys.parameters (object_id, name, parameter_id, system_type_id, user_type_id, max_length, precision, scale, is_output) VALUES
  (2061, '@FirstName', 1, 231, 231, 100, 0, 0, 0),
  (2061, '@LastName', 2, 231, 231, 100, 0, 0, 0),
  (2061, '@DepartmentID', 3, 52, 52, 2, 5, 0, 0),
  (2061, '@EmployeeID', 4, 56, 56, 4, 10, 0, 1),
  (2071, '@DepartmentID', 1, 52, 52, 2, 5, 0, 0);

INSERT INTO sys.columns (object_id, name, column_id, system_type_id, user_type_id, max_length, precision, scale, collation_name, is_nullable) VALUES
  (2071, 'EmployeeID', 1, 56, 56, 4, 10, 0, NULL, 0),
  (2071, 'LastName', 2, 231, 231, 100, 0, 0, 'Latin1_General_CI_AS', 0);

INSERT INTO sys.sql_modules (object_id, definition) VALUES
  (2051, 'CREATE VIEW HR.vEmployees
AS
SELECT e.EmployeeID, e.FirstName + N'' '' + e.LastName AS FullName, d.Name AS Department
FROM HR.Employee e
JOIN HR.Department d ON d.DepartmentID = e.DepartmentID'),
  (2061, 'CREATE PROCEDURE HR.usp_AddEmployee
  @FirstName nvarchar(50),
  @LastName nvarchar(50),
  @DepartmentID smallint,
  @EmployeeID int OUTPUT
AS
INSERT INTO HR.Employee (FirstName, LastName, DepartmentID) VALUES (@FirstName, @LastName, @DepartmentID);
SET @EmployeeID = SCOPE_IDENTITY();'),
  (2071, 'CREATE FUNCTION HR.ufn_EmployeesOf (@DepartmentID smallint)
RETURNS TABLE
AS
RETURN (SELECT EmployeeID, LastName FROM HR.Employee WHERE DepartmentID = @DepartmentID)');

INSERT INTO sys.synonyms (name, object_id, schema_id, create_date, modify_date, base_object_name) VALUES
  ('Employees', 2091, 1, '2024-02-20 14:14:00.000', '2024-02-20 14:14:00.000', '[HR].[Employee]');

INSERT INTO sys.sequences (name, object_id, schema_id, create_date, modify_date, start_value, increment, minimum_value, maximum_value, is_cycling, is_cached, cache_size, system_type_id, user_type_id, precision, scale, current_value) VALUES
  ('BadgeNumbers', 2095, 5, '2024-02-20 14:15:00.000', '2024-02-20 14:15:00.000', 100, 5, 100, 99999, 1, 1, 20, 56, 56, 10, 0, 160);

INSERT INTO sys.extended_properties (class, class_desc, major_id, minor_id, name, value) VALUES
  (3, 'SCHEMA', 5, 0, 'MS_Description', 'People and departments.'),
  (1, 'OBJECT_OR_COLUMN', 2002, 0, 'MS_Description', 'A person working for the company.'),
  (1, 'OBJECT_OR_COLUMN', 2002, 6, 'MS_Description', 'Yearly salary in the company''s currency.'),
  (1, 'OBJECT_OR_COLUMN', 2061, 0, 'MS_Description', 'Adds an employee and returns the new id.');
