-- The sample server SAMPLE for the SQL Server provider stand-in (Devart.Data.SqlServer): what a
-- SQL Server 2012 instance answers at server level. Logins: sa (password Sample.2012) and
-- shop_app (password Shop.2012); Windows logins are accepted.

INSERT INTO server.properties (name, value) VALUES
  ('ServerName', 'SAMPLE'), ('MachineName', 'SAMPLE'), ('ProductVersion', '11.0.2100.60'), ('ProductLevel', 'RTM'),
  ('Edition', 'Developer Edition (64-bit)'), ('EngineEdition', 3), ('IsClustered', 0), ('Collation', 'SQL_Latin1_General_CP1_CI_AS'),
  ('InstanceDefaultDataPath', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\'),
  ('InstanceDefaultLogPath', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\DATA\'),
  ('@@VERSION', 'Microsoft SQL Server 2012 - 11.0.2100.60 (X64) Feb 10 2012 19:39:15 Copyright (c) Microsoft Corporation Developer Edition (64-bit) on Windows NT 6.1 <X64> (Build 7601: Service Pack 1)');

INSERT INTO server.msver ("index", name, internal_value, character_value) VALUES
  (1, 'ProductName', NULL, 'Microsoft SQL Server'), (2, 'ProductVersion', 720896, '11.0.2100.60'),
  (3, 'Language', 1033, 'English (United States)'), (4, 'Platform', NULL, 'NT x64'),
  (15, 'WindowsVersion', 393217, '6.1 (7601)'), (16, 'ProcessorCount', 4, '4'), (19, 'PhysicalMemory', 8192, '8192 (8589934592)');

INSERT INTO server.registry (rootkey, key, value_name, data) VALUES
  ('HKEY_LOCAL_MACHINE', 'SOFTWARE\Microsoft\MSSQLSERVER\Setup', 'SQLDataRoot', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL'),
  ('HKEY_LOCAL_MACHINE', 'Software\Microsoft\MSSQLServer\MSSQLServer', 'BackupDirectory', 'C:\Program Files\Microsoft SQL Server\MSSQL11.MSSQLSERVER\MSSQL\Backup');

INSERT INTO server.fulltext_service (property, value) VALUES ('IsFullTextInstalled', 1), ('upgrade_option', 2);

INSERT INTO sys.configurations (configuration_id, name, value, minimum, maximum, value_in_use, description, is_dynamic, is_advanced) VALUES
  (101, 'recovery interval (min)', 0, 0, 32767, 0, 'Maximum recovery interval in minutes', 1, 1),
  (106, 'locks', 0, 5000, 2147483647, 0, 'Number of locks for all users', 0, 1),
  (109, 'fill factor (%)', 0, 0, 100, 0, 'Default fill factor percentage', 0, 1),
  (115, 'nested triggers', 1, 0, 1, 1, 'Allow triggers to be invoked within triggers', 1, 0),
  (116, 'remote access', 1, 0, 1, 1, 'Allow remote access', 0, 0),
  (124, 'default language', 0, 0, 9999, 0, 'default language', 1, 0),
  (505, 'network packet size (B)', 4096, 512, 32767, 4096, 'Network packet size', 1, 1),
  (1126, 'default full-text language', 1033, 0, 2147483647, 1033, 'default full-text language', 1, 1),
  (1127, 'two digit year cutoff', 2049, 1753, 9999, 2049, 'two digit year cutoff', 1, 1),
  (1519, 'remote login timeout (s)', 10, 0, 2147483647, 10, 'remote login timeout', 1, 0),
  (1531, 'cursor threshold', -1, -1, 2147483647, -1, 'cursor threshold', 1, 1),
  (1536, 'max text repl size (B)', 65536, -1, 2147483647, 65536, 'Maximum size of a text field in replication.', 1, 0),
  (1537, 'media retention', 0, 0, 365, 0, 'Tape retention period in days', 1, 1),
  (1538, 'cost threshold for parallelism', 5, 0, 32767, 5, 'cost threshold for parallelism', 1, 1),
  (1547, 'scan for startup procs', 0, 0, 1, 0, 'scan for startup stored procedures', 0, 1),
  (1555, 'transform noise words', 0, 0, 1, 0, 'Transform noise words for full-text query', 1, 1),
  (1569, 'blocked process threshold (s)', 0, 0, 86400, 0, 'Blocked process reporting threshold', 1, 1),
  (1579, 'backup compression default', 0, 0, 1, 0, 'Enable compression of backups by default', 1, 0),
  (1580, 'filestream access level', 0, 0, 2, 0, 'Sets the FILESTREAM access level', 1, 0),
  (16391, 'Ad Hoc Distributed Queries', 0, 0, 1, 0, 'Enable or disable Ad Hoc Distributed Queries', 1, 1);

INSERT INTO sys.syslanguages (langid, dateformat, datefirst, name, alias, lcid) VALUES
  (0, 'mdy', 7, 'us_english', 'English', 1033), (1, 'dmy', 1, 'Deutsch', 'German', 1031), (23, 'dmy', 1, 'British', 'British English', 2057);

INSERT INTO sys.databases (name, database_id, owner_sid, create_date, compatibility_level, collation_name, recovery_model, recovery_model_desc, is_ansi_nulls_on, is_quoted_identifier_on,
  is_broker_enabled, is_fulltext_enabled, service_broker_guid, default_language_lcid, default_language_name, two_digit_year_cutoff) VALUES
  ('master', 1, X'01', '2003-04-08 09:13:36.390', 110, 'SQL_Latin1_General_CP1_CI_AS', 3, 'SIMPLE', 0, 0, 0, 0, '00000000-0000-0000-0000-000000000000', NULL, NULL, NULL),
  ('tempdb', 2, X'01', '2024-03-01 08:00:12.000', 110, 'SQL_Latin1_General_CP1_CI_AS', 3, 'SIMPLE', 0, 0, 1, 0, '7a3c2d6e-0b1f-4c55-9e21-5d0a6f1b2c01', NULL, NULL, NULL),
  ('model', 3, X'01', '2003-04-08 09:13:36.390', 110, 'SQL_Latin1_General_CP1_CI_AS', 1, 'FULL', 0, 0, 0, 0, '00000000-0000-0000-0000-000000000000', NULL, NULL, NULL),
  ('msdb', 4, X'01', '2012-02-10 21:02:17.770', 110, 'SQL_Latin1_General_CP1_CI_AS', 3, 'SIMPLE', 0, 0, 1, 0, '1f6b9c3a-8d42-4e7b-a0c5-3e9d7b2f4a10', NULL, NULL, NULL),
  ('Shop', 5, X'01', '2024-01-15 10:20:30.000', 110, 'SQL_Latin1_General_CP1_CI_AS', 1, 'FULL', 1, 1, 1, 1, 'c2f1a8e4-5b3d-4a6f-9c7e-1d2b3a4c5e6f', 1033, 'English', 2049),
  ('Staff', 6, X'01', '2024-02-20 14:05:00.000', 110, 'Latin1_General_CI_AS', 3, 'SIMPLE', 1, 1, 0, 0, '3e5d7c9a-1b2f-4d6e-8a0c-2f4e6a8c0b1d', 1033, 'English', 2049);

INSERT INTO sys.database_recovery_status (database_id, family_guid) VALUES (5, '6a1f3c2e-9b4d-4e8a-b7c5-0d2e4f6a8c13');

INSERT INTO sys.sql_logins (name, principal_id, sid, create_date, modify_date, default_database_name, default_language_name, is_policy_checked, is_expiration_checked, password_hash) VALUES
  ('sa', 1, X'01', '2003-04-08 09:10:35.460', '2024-01-10 09:00:00.000', 'master', 'us_english', 1, 0,
   X'02005A1E3C775A41454F69AF5DDD02E141FCCA7B670916F7518612CF64B71F32B69A6FC2B99A77011C7C0473889349D0A1468A9249C00F1DFC3E666225D10436DF2C17FC91FC'),
  ('shop_app', 267, X'5C1E0F2A9B7D4E3F8A6C1B2D3E4F5A6B', '2024-01-15 10:25:00.000', '2024-01-15 10:25:00.000', 'Shop', 'us_english', 1, 0,
   X'02000B62D91F57188487FFF0B2F7E3FD793A438B60F695A9CB891E14FE51DD2118AA17E1C90AF5238E56E25AC25073F429B4C261E2AF4206B20A117BF891CC2F6443A36B7156');

INSERT INTO sys.server_principals (name, principal_id, sid, type, type_desc, is_disabled, create_date, modify_date, default_database_name, default_language_name, owning_principal_id, is_fixed_role) VALUES
  ('public', 2, X'02', 'R', 'SERVER_ROLE', 0, '2009-04-13 12:59:06.900', '2009-04-13 12:59:06.900', NULL, NULL, 1, 0),
  ('sysadmin', 3, X'03', 'R', 'SERVER_ROLE', 0, '2009-04-13 12:59:06.900', '2009-04-13 12:59:06.900', NULL, NULL, 1, 1),
  ('SAMPLE\Administrator', 259, X'010500000000000515000000A1B2C3D4E5F60718293A4B5CF4010000', 'U', 'WINDOWS_LOGIN', 0, '2024-01-10 09:00:00.000', '2024-01-10 09:00:00.000', 'master', 'us_english', NULL, 0);

INSERT INTO sys.server_role_members (role_principal_id, member_principal_id) VALUES (3, 1), (3, 259);

INSERT INTO sys.server_permissions (class, class_desc, major_id, minor_id, grantee_principal_id, grantor_principal_id, type, permission_name, state, state_desc) VALUES
  (100, 'SERVER', 0, 0, 2, 3, 'VWDB', 'VIEW ANY DATABASE', 'G', 'GRANT'),
  (100, 'SERVER', 0, 0, 267, 1, 'COSQ', 'CONNECT SQL', 'G', 'GRANT');

INSERT INTO msdb.backupset (backup_set_id, database_name, type, backup_start_date, backup_finish_date, backup_size) VALUES
  (1, 'Shop', 'D', '2024-03-01 02:00:00.000', '2024-03-01 02:00:07.000', 5242880),
  (2, 'Shop', 'L', '2024-03-01 08:00:00.000', '2024-03-01 08:00:01.000', 262144);
