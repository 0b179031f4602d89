-- The master database of the sample server SAMPLE: its schemas, principals and system types.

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

INSERT INTO sys.database_files (file_id, type, type_desc, data_space_id, name, physical_name, state, state_desc, size, max_size, growth, is_percent_growth, space_used) VALUES
  (1, 0, 'ROWS', 1, 'master', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\master.mdf', 0, 'ONLINE', 512, -1, 10, 1, 480),
  (2, 1, 'LOG', 0, 'mastlog', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\mastlog.ldf', 0, 'ONLINE', 128, -1, 10, 1, 60);
