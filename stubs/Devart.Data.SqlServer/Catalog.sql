-- Stands in for SQL Server's catalog views (for the data provider stand-in, Devart.Data.SqlServer):
-- one SQLite table per view the documenter's queries read, with the columns they name, typed as
-- SQL Server types them. The loader makes text columns compare without regard to case and bit
-- columns 0 unless a row says otherwise. A row written into a view that SQL Server derives from a
-- base view (sys.tables from sys.objects, ...) is copied into the base view after the scripts run.
-- Schemas: sys (catalog views, SQL Server 2000 tables as sys.sys*), INFORMATION_SCHEMA, msdb, and
-- server (what SERVERPROPERTY, @@ variables, xp_msver, xp_instance_regread, sp_fulltext_service
-- and FULLTEXTSERVICEPROPERTY answer).

-- Server
CREATE TABLE server.properties (name nvarchar(128), value sql_variant);
CREATE TABLE server.msver ("index" int, name nvarchar(128), internal_value int, character_value nvarchar(255));
CREATE TABLE server.registry (rootkey nvarchar(128), key nvarchar(255), value_name nvarchar(128), data sql_variant);
CREATE TABLE server.fulltext_service (property nvarchar(128), value int);
CREATE TABLE sys.configurations (configuration_id int, name nvarchar(35), value int, minimum int, maximum int, value_in_use int, description nvarchar(255), is_dynamic bit, is_advanced bit);
CREATE TABLE sys.syslanguages (langid smallint, dateformat nchar(3), datefirst tinyint, name sysname, alias sysname, lcid int);
CREATE TABLE sys.databases (name sysname, database_id int, source_database_id int, owner_sid varbinary(85), create_date datetime, compatibility_level tinyint, collation_name sysname,
  user_access tinyint DEFAULT 0, user_access_desc nvarchar(60) DEFAULT 'MULTI_USER', is_read_only bit, is_auto_close_on bit, is_auto_shrink_on bit, state tinyint DEFAULT 0, state_desc nvarchar(60) DEFAULT 'ONLINE',
  is_in_standby bit, snapshot_isolation_state tinyint DEFAULT 0, snapshot_isolation_state_desc nvarchar(60) DEFAULT 'OFF', is_read_committed_snapshot_on bit,
  recovery_model tinyint DEFAULT 1, recovery_model_desc nvarchar(60) DEFAULT 'FULL', page_verify_option tinyint DEFAULT 2, page_verify_option_desc nvarchar(60) DEFAULT 'CHECKSUM',
  is_auto_create_stats_on bit DEFAULT 1, is_auto_update_stats_on bit DEFAULT 1, is_auto_update_stats_async_on bit, is_ansi_null_default_on bit, is_ansi_nulls_on bit, is_ansi_padding_on bit,
  is_ansi_warnings_on bit, is_arithabort_on bit, is_concat_null_yields_null_on bit, is_numeric_roundabort_on bit, is_quoted_identifier_on bit, is_recursive_triggers_on bit,
  is_cursor_close_on_commit_on bit, is_local_cursor_default bit, is_fulltext_enabled bit, is_trustworthy_on bit, is_db_chaining_on bit, is_parameterization_forced bit,
  is_master_key_encrypted_by_server bit, is_published bit, is_subscribed bit, is_merge_published bit, is_distributor bit, is_sync_with_backup bit, service_broker_guid uniqueidentifier,
  is_broker_enabled bit, log_reuse_wait tinyint DEFAULT 0, log_reuse_wait_desc nvarchar(60) DEFAULT 'NOTHING', is_cleanly_shutdown bit, is_supplemental_logging_enabled bit, is_date_correlation_on bit, is_cdc_enabled bit, is_encrypted bit, is_honor_broker_priority_on bit,
  containment tinyint DEFAULT 0, containment_desc nvarchar(60) DEFAULT 'NONE', target_recovery_time_in_seconds int DEFAULT 0, default_language_lcid smallint, default_language_name nvarchar(128),
  default_fulltext_language_lcid int, default_fulltext_language_name nvarchar(128), is_nested_triggers_on bit, is_transform_noise_words_on bit, two_digit_year_cutoff smallint);
CREATE TABLE sys.database_recovery_status (database_id int, family_guid uniqueidentifier);
CREATE TABLE sys.database_filestream_options (database_id int, non_transacted_access tinyint, non_transacted_access_desc nvarchar(60), directory_name nvarchar(255));
CREATE TABLE sys.change_tracking_databases (database_id int, is_auto_cleanup_on bit, retention_period int, retention_period_units int, retention_period_units_desc nvarchar(60));
CREATE TABLE sys.dm_database_encryption_keys (database_id int, encryption_state int, create_date datetime, key_algorithm nvarchar(32), key_length int, encryptor_thumbprint varbinary(32), encryptor_type nvarchar(32), percent_complete real);
CREATE TABLE sys.server_principals (name sysname, principal_id int, sid varbinary(85), type char(1), type_desc nvarchar(60), is_disabled bit, create_date datetime, modify_date datetime,
  default_database_name sysname DEFAULT 'master', default_language_name sysname, credential_id int, owning_principal_id int, is_fixed_role bit);
CREATE TABLE sys.sql_logins (name sysname, principal_id int, sid varbinary(85), type char(1) DEFAULT 'S', type_desc nvarchar(60) DEFAULT 'SQL_LOGIN', is_disabled bit, create_date datetime, modify_date datetime,
  default_database_name sysname DEFAULT 'master', default_language_name sysname, credential_id int, is_policy_checked bit, is_expiration_checked bit, password_hash varbinary(256));
CREATE TABLE sys.server_role_members (role_principal_id int, member_principal_id int);
CREATE TABLE sys.server_permissions (class tinyint, class_desc nvarchar(60), major_id int, minor_id int, grantee_principal_id int, grantor_principal_id int, type char(4), permission_name nvarchar(128), state char(1), state_desc nvarchar(60));
CREATE TABLE sys.server_event_notifications (name sysname, object_id int, parent_class tinyint, parent_class_desc nvarchar(60), parent_id int, create_date datetime, modify_date datetime, service_name nvarchar(256), broker_instance nvarchar(128), creator_sid varbinary(85), principal_id int);
CREATE TABLE sys.server_events (object_id int, type int, type_desc nvarchar(60), is_trigger_event bit, event_group_type int, event_group_type_desc nvarchar(60));
CREATE TABLE sys.endpoints (name sysname, endpoint_id int, principal_id int, protocol tinyint, protocol_desc nvarchar(60), type tinyint, type_desc nvarchar(60), state tinyint, state_desc nvarchar(60), is_admin_endpoint bit);
CREATE TABLE msdb.backupset (backup_set_id int, database_name nvarchar(128), type char(1), backup_start_date datetime, backup_finish_date datetime, backup_size numeric(20,0));

-- Database: schemas, principals, permissions
CREATE TABLE sys.schemas (name sysname, schema_id int, principal_id int);
CREATE TABLE sys.database_principals (name sysname, principal_id int, type char(1), type_desc nvarchar(60), default_schema_name sysname, create_date datetime, modify_date datetime,
  owning_principal_id int, sid varbinary(85), is_fixed_role bit, authentication_type int DEFAULT 0, authentication_type_desc nvarchar(60) DEFAULT 'NONE', default_language_name sysname, default_language_lcid int);
CREATE TABLE sys.database_role_members (role_principal_id int, member_principal_id int);
CREATE TABLE sys.database_permissions (class tinyint, class_desc nvarchar(60), major_id int, minor_id int, grantee_principal_id int, grantor_principal_id int, type char(4), permission_name nvarchar(128), state char(1), state_desc nvarchar(60));
CREATE TABLE sys.extended_properties (class tinyint, class_desc nvarchar(60), major_id int, minor_id int, name sysname, value sql_variant);
CREATE TABLE sys.database_files (file_id int, file_guid uniqueidentifier, type tinyint, type_desc nvarchar(60), data_space_id int, name sysname, physical_name nvarchar(260), state tinyint, state_desc nvarchar(60),
  size int, max_size int, growth int, is_media_read_only bit, is_read_only bit, is_sparse bit, is_percent_growth bit, space_used int);

-- Objects (sys.objects and the views derived from it)
CREATE TABLE sys.objects (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int DEFAULT 0, type char(2), type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit, is_published bit, is_schema_published bit);
CREATE TABLE sys.tables (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int DEFAULT 0, type char(2) DEFAULT 'U', type_desc nvarchar(60) DEFAULT 'USER_TABLE', create_date datetime, modify_date datetime, is_ms_shipped bit,
  lob_data_space_id int DEFAULT 0, filestream_data_space_id int, max_column_id_used int, lock_on_bulk_load bit, uses_ansi_nulls bit DEFAULT 1, is_replicated bit, text_in_row_limit int DEFAULT 0, large_value_types_out_of_row bit,
  lock_escalation tinyint DEFAULT 0, lock_escalation_desc nvarchar(60) DEFAULT 'TABLE', is_filetable bit, is_memory_optimized bit, durability tinyint DEFAULT 0, durability_desc nvarchar(60) DEFAULT 'SCHEMA_AND_DATA');
CREATE TABLE sys.views (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int DEFAULT 0, type char(2) DEFAULT 'V', type_desc nvarchar(60) DEFAULT 'VIEW', create_date datetime, modify_date datetime, is_ms_shipped bit,
  is_replicated bit, has_replication_filter bit, has_opaque_metadata bit, has_unchecked_assembly_data bit, with_check_option bit, is_date_correlation_view bit);
CREATE TABLE sys.procedures (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int DEFAULT 0, type char(2) DEFAULT 'P', type_desc nvarchar(60) DEFAULT 'SQL_STORED_PROCEDURE', create_date datetime, modify_date datetime, is_ms_shipped bit,
  is_auto_executed bit, is_execution_replicated bit, is_repl_serializable_only bit, skips_repl_constraints bit);
CREATE TABLE sys.key_constraints (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int, type char(2), type_desc nvarchar(60), create_date datetime, modify_date datetime, is_ms_shipped bit,
  unique_index_id int, is_system_named bit);
CREATE TABLE sys.check_constraints (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int, type char(2) DEFAULT 'C', type_desc nvarchar(60) DEFAULT 'CHECK_CONSTRAINT', create_date datetime, modify_date datetime, is_ms_shipped bit,
  is_disabled bit, is_not_for_replication bit, is_not_trusted bit, parent_column_id int DEFAULT 0, definition nvarchar(max), uses_database_collation bit DEFAULT 1, is_system_named bit);
CREATE TABLE sys.default_constraints (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int, type char(2) DEFAULT 'D', type_desc nvarchar(60) DEFAULT 'DEFAULT_CONSTRAINT', create_date datetime, modify_date datetime, is_ms_shipped bit,
  parent_column_id int, definition nvarchar(max), is_system_named bit);
CREATE TABLE sys.foreign_keys (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int, type char(2) DEFAULT 'F', type_desc nvarchar(60) DEFAULT 'FOREIGN_KEY_CONSTRAINT', create_date datetime, modify_date datetime, is_ms_shipped bit,
  referenced_object_id int, key_index_id int, is_disabled bit, is_not_for_replication bit, is_not_trusted bit, delete_referential_action tinyint DEFAULT 0, delete_referential_action_desc nvarchar(60) DEFAULT 'NO_ACTION',
  update_referential_action tinyint DEFAULT 0, update_referential_action_desc nvarchar(60) DEFAULT 'NO_ACTION', is_system_named bit);
CREATE TABLE sys.sequences (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int DEFAULT 0, type char(2) DEFAULT 'SO', type_desc nvarchar(60) DEFAULT 'SEQUENCE_OBJECT', create_date datetime, modify_date datetime, is_ms_shipped bit,
  start_value sql_variant, increment sql_variant, minimum_value sql_variant, maximum_value sql_variant, is_cycling bit, is_cached bit, cache_size int, system_type_id tinyint, user_type_id int, precision tinyint, scale tinyint, current_value sql_variant, is_exhausted bit);
CREATE TABLE sys.synonyms (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int DEFAULT 0, type char(2) DEFAULT 'SN', type_desc nvarchar(60) DEFAULT 'SYNONYM', create_date datetime, modify_date datetime, is_ms_shipped bit,
  base_object_name nvarchar(1035));
CREATE TABLE sys.service_queues (name sysname, object_id int, principal_id int, schema_id int, parent_object_id int DEFAULT 0, type char(2) DEFAULT 'SQ', type_desc nvarchar(60) DEFAULT 'SERVICE_QUEUE', create_date datetime, modify_date datetime, is_ms_shipped bit,
  max_readers smallint, activation_procedure nvarchar(776), execute_as_principal_id int, is_activation_enabled bit, is_receive_enabled bit, is_enqueue_enabled bit, is_retention_enabled bit, is_poison_message_handling_enabled bit);
CREATE TABLE sys.triggers (name sysname, object_id int, parent_class tinyint, parent_class_desc nvarchar(60), parent_id int, type char(2) DEFAULT 'TR', type_desc nvarchar(60) DEFAULT 'SQL_TRIGGER', create_date datetime, modify_date datetime, is_ms_shipped bit,
  is_disabled bit, is_not_for_replication bit, is_instead_of_trigger bit);
CREATE TABLE sys.trigger_events (object_id int, type int, type_desc nvarchar(60), is_first bit, is_last bit, event_group_type int, event_group_type_desc nvarchar(60), is_trigger_event bit DEFAULT 1);
CREATE TABLE sys.events (object_id int, type int, type_desc nvarchar(60), is_trigger_event bit, event_group_type int, event_group_type_desc nvarchar(60));
CREATE TABLE sys.event_notifications (name sysname, object_id int, parent_class tinyint, parent_class_desc nvarchar(60), parent_id int, create_date datetime, modify_date datetime, service_name nvarchar(256), broker_instance nvarchar(128), creator_sid varbinary(85), principal_id int);
CREATE TABLE sys.sql_modules (object_id int, definition nvarchar(max), uses_ansi_nulls bit DEFAULT 1, uses_quoted_identifier bit DEFAULT 1, is_schema_bound bit, uses_database_collation bit, is_recompiled bit, null_on_null_input bit,
  execute_as_principal_id int, uses_native_compilation bit);
CREATE TABLE sys.sysobjvalues (valclass tinyint, objid int, subobjid int, imageval varbinary(max));
CREATE TABLE sys.assembly_modules (object_id int, assembly_id int, assembly_class sysname, assembly_method sysname, null_on_null_input bit, execute_as_principal_id int);
CREATE TABLE sys.sql_expression_dependencies (referencing_id int, referencing_minor_id int DEFAULT 0, referencing_class tinyint DEFAULT 1, referencing_class_desc nvarchar(60) DEFAULT 'OBJECT_OR_COLUMN',
  is_schema_bound_reference bit, referenced_class tinyint DEFAULT 1, referenced_class_desc nvarchar(60) DEFAULT 'OBJECT_OR_COLUMN', referenced_server_name sysname, referenced_database_name sysname,
  referenced_schema_name sysname, referenced_entity_name sysname, referenced_id int, referenced_minor_id int DEFAULT 0, is_caller_dependent bit, is_ambiguous bit);
CREATE TABLE sys.numbered_procedures (object_id int, procedure_number smallint, definition nvarchar(max));
CREATE TABLE sys.numbered_procedure_parameters (object_id int, procedure_number smallint, name sysname, parameter_id int, system_type_id tinyint, user_type_id int, max_length smallint, precision tinyint, scale tinyint, is_output bit, is_cursor_ref bit);
CREATE TABLE sys.parameters (object_id int, name sysname, parameter_id int, system_type_id tinyint, user_type_id int, max_length smallint, precision tinyint, scale tinyint, is_output bit, is_cursor_ref bit,
  has_default_value bit, is_xml_document bit, default_value sql_variant, xml_collection_id int DEFAULT 0, is_readonly bit);
CREATE TABLE sys.filetables (object_id int, is_enabled bit, directory_name nvarchar(255), filename_collation_id int, filename_collation_name sysname);
CREATE TABLE sys.filetable_system_defined_objects (object_id int, parent_object_id int);
CREATE TABLE sys.internal_tables (name sysname, object_id int, schema_id int, parent_object_id int, internal_type tinyint, internal_type_desc nvarchar(60), parent_id int, parent_minor_id int);

-- Columns, types, indexes, statistics
CREATE TABLE sys.columns (object_id int, name sysname, column_id int, system_type_id tinyint, user_type_id int, max_length smallint, precision tinyint, scale tinyint, collation_name sysname,
  is_nullable bit, is_ansi_padded bit, is_rowguidcol bit, is_identity bit, is_computed bit, is_filestream bit, is_replicated bit, is_non_sql_subscribed bit, is_merge_published bit,
  is_dts_replicated bit, is_xml_document bit, xml_collection_id int DEFAULT 0, default_object_id int DEFAULT 0, rule_object_id int DEFAULT 0, is_sparse bit, is_column_set bit);
CREATE TABLE sys.computed_columns (object_id int, name sysname, column_id int, system_type_id tinyint, user_type_id int, max_length smallint, precision tinyint, scale tinyint, collation_name sysname,
  is_nullable bit DEFAULT 1, is_ansi_padded bit, is_rowguidcol bit, is_identity bit, is_computed bit DEFAULT 1, is_filestream bit, is_xml_document bit, xml_collection_id int DEFAULT 0, default_object_id int DEFAULT 0,
  rule_object_id int DEFAULT 0, is_sparse bit, is_column_set bit, definition nvarchar(max), uses_database_collation bit DEFAULT 1, is_persisted bit);
CREATE TABLE sys.identity_columns (object_id int, name sysname, column_id int, system_type_id tinyint, user_type_id int, max_length smallint, precision tinyint, scale tinyint, collation_name sysname,
  is_nullable bit, is_ansi_padded bit, is_rowguidcol bit, is_identity bit DEFAULT 1, is_computed bit, is_filestream bit, is_xml_document bit, xml_collection_id int DEFAULT 0, default_object_id int DEFAULT 0,
  rule_object_id int DEFAULT 0, is_sparse bit, is_column_set bit, seed_value sql_variant, increment_value sql_variant, last_value sql_variant, is_not_for_replication bit);
CREATE TABLE sys.types (name sysname, system_type_id tinyint, user_type_id int, schema_id int, principal_id int, max_length smallint, precision tinyint, scale tinyint, collation_name sysname,
  is_nullable bit DEFAULT 1, is_user_defined bit, is_assembly_type bit, default_object_id int DEFAULT 0, rule_object_id int DEFAULT 0, is_table_type bit);
CREATE TABLE sys.table_types (name sysname, system_type_id tinyint DEFAULT 243, user_type_id int, schema_id int, principal_id int, max_length smallint DEFAULT -1, precision tinyint, scale tinyint, collation_name sysname,
  is_nullable bit, is_user_defined bit DEFAULT 1, is_assembly_type bit, default_object_id int DEFAULT 0, rule_object_id int DEFAULT 0, is_table_type bit DEFAULT 1, type_table_object_id int, is_memory_optimized bit);
CREATE TABLE sys.assembly_types (name sysname, system_type_id tinyint DEFAULT 240, user_type_id int, schema_id int, principal_id int, max_length smallint, precision tinyint, scale tinyint, collation_name sysname,
  is_nullable bit DEFAULT 1, is_user_defined bit DEFAULT 1, is_assembly_type bit DEFAULT 1, default_object_id int DEFAULT 0, rule_object_id int DEFAULT 0, is_table_type bit,
  assembly_id int, assembly_class sysname, is_binary_ordered bit, is_fixed_length bit, prog_id nvarchar(40), assembly_qualified_name nvarchar(4000));
CREATE TABLE sys.indexes (object_id int, name sysname, index_id int, type tinyint, type_desc nvarchar(60), is_unique bit, data_space_id int, ignore_dup_key bit, is_primary_key bit, is_unique_constraint bit,
  fill_factor tinyint DEFAULT 0, is_padded bit, is_disabled bit, is_hypothetical bit, allow_row_locks bit DEFAULT 1, allow_page_locks bit DEFAULT 1, has_filter bit, filter_definition nvarchar(max));
CREATE TABLE sys.xml_indexes (object_id int, name sysname, index_id int, type tinyint DEFAULT 3, type_desc nvarchar(60) DEFAULT 'XML', is_unique bit, data_space_id int, ignore_dup_key bit, is_primary_key bit, is_unique_constraint bit,
  fill_factor tinyint DEFAULT 0, is_padded bit, is_disabled bit, is_hypothetical bit, allow_row_locks bit DEFAULT 1, allow_page_locks bit DEFAULT 1, using_xml_index_id int, secondary_type char(1), secondary_type_desc nvarchar(60));
CREATE TABLE sys.spatial_indexes (object_id int, name sysname, index_id int, type tinyint DEFAULT 4, type_desc nvarchar(60) DEFAULT 'SPATIAL', is_unique bit, data_space_id int, ignore_dup_key bit, is_primary_key bit, is_unique_constraint bit,
  fill_factor tinyint DEFAULT 0, is_padded bit, is_disabled bit, is_hypothetical bit, allow_row_locks bit DEFAULT 1, allow_page_locks bit DEFAULT 1, spatial_index_type tinyint, spatial_index_type_desc nvarchar(60), tessellation_scheme sysname);
CREATE TABLE sys.spatial_index_tessellations (object_id int, index_id int, tessellation_scheme sysname, bounding_box_xmin float, bounding_box_ymin float, bounding_box_xmax float, bounding_box_ymax float,
  level_1_grid smallint, level_1_grid_desc nvarchar(60), level_2_grid smallint, level_2_grid_desc nvarchar(60), level_3_grid smallint, level_3_grid_desc nvarchar(60), level_4_grid smallint, level_4_grid_desc nvarchar(60), cells_per_object int);
CREATE TABLE sys.index_columns (object_id int, index_id int, index_column_id int, column_id int, key_ordinal tinyint, partition_ordinal tinyint DEFAULT 0, is_descending_key bit, is_included_column bit);
CREATE TABLE sys.stats (object_id int, name sysname, stats_id int, auto_created bit, user_created bit, no_recompute bit, has_filter bit, filter_definition nvarchar(max), is_temporary bit, is_incremental bit, last_updated datetime);
CREATE TABLE sys.stats_columns (object_id int, stats_id int, stats_column_id int, column_id int);
CREATE TABLE sys.foreign_key_columns (constraint_object_id int, constraint_column_id int, parent_object_id int, parent_column_id int, referenced_object_id int, referenced_column_id int);
CREATE TABLE sys.partitions (partition_id bigint, object_id int, index_id int, partition_number int, hobt_id bigint, rows bigint, filestream_filegroup_id smallint, data_compression tinyint DEFAULT 0, data_compression_desc nvarchar(60) DEFAULT 'NONE');
CREATE TABLE sys.dm_db_partition_stats (partition_id bigint, object_id int, index_id int, partition_number int, in_row_data_page_count bigint, used_page_count bigint, reserved_page_count bigint, row_count bigint);

-- Storage
CREATE TABLE sys.data_spaces (name sysname, data_space_id int, type char(2), type_desc nvarchar(60), is_default bit, is_system bit);
CREATE TABLE sys.filegroups (name sysname, data_space_id int, type char(2) DEFAULT 'FG', type_desc nvarchar(60) DEFAULT 'ROWS_FILEGROUP', is_default bit, is_system bit, filegroup_guid uniqueidentifier, log_filegroup_id int, is_read_only bit);
CREATE TABLE sys.partition_schemes (name sysname, data_space_id int, type char(2) DEFAULT 'PS', type_desc nvarchar(60) DEFAULT 'PARTITION_SCHEME', is_default bit, is_system bit, function_id int);
CREATE TABLE sys.destination_data_spaces (partition_scheme_id int, destination_id int, data_space_id int);
CREATE TABLE sys.partition_functions (name sysname, function_id int, type char(2) DEFAULT 'R', type_desc nvarchar(60) DEFAULT 'RANGE', fanout int, boundary_value_on_right bit, create_date datetime, modify_date datetime);
CREATE TABLE sys.partition_parameters (function_id int, parameter_id int, system_type_id tinyint, max_length smallint, precision tinyint, scale tinyint, collation_name sysname, user_type_id int);
CREATE TABLE sys.partition_range_values (function_id int, boundary_id int, parameter_id int, value sql_variant);

-- CLR, XML, security objects
CREATE TABLE sys.assemblies (name sysname, principal_id int, assembly_id int, clr_name nvarchar(4000), permission_set tinyint, permission_set_desc nvarchar(60), is_visible bit DEFAULT 1, create_date datetime, modify_date datetime, is_user_defined bit DEFAULT 1);
CREATE TABLE sys.assembly_files (assembly_id int, name nvarchar(260), file_id int, content varbinary(max));
CREATE TABLE sys.xml_schema_collections (xml_collection_id int, schema_id int, principal_id int, name sysname, create_date datetime, modify_date datetime, schema_definition xml);
CREATE TABLE sys.certificates (name sysname, certificate_id int, principal_id int, pvt_key_encryption_type char(2), pvt_key_encryption_type_desc nvarchar(60), is_active_for_begin_dialog bit, issuer_name nvarchar(442),
  cert_serial_number nvarchar(64), sid varbinary(85), string_sid nvarchar(128), subject nvarchar(4000), expiry_date datetime, start_date datetime, thumbprint varbinary(32));
CREATE TABLE sys.asymmetric_keys (name sysname, principal_id int, asymmetric_key_id int, pvt_key_encryption_type char(2), pvt_key_encryption_type_desc nvarchar(60), thumbprint varbinary(32), algorithm char(2), algorithm_desc nvarchar(60),
  key_length int, sid varbinary(85), string_sid nvarchar(128), public_key varbinary(max));
CREATE TABLE sys.symmetric_keys (name sysname, principal_id int, symmetric_key_id int, key_length int, key_algorithm char(2), algorithm_desc nvarchar(60), create_date datetime, modify_date datetime, key_guid uniqueidentifier);
CREATE TABLE sys.key_encryptions (key_id int, thumbprint varbinary(32), crypt_type char(4), crypt_type_desc nvarchar(60), crypt_property varbinary(max));
CREATE TABLE sys.crypt_properties (class tinyint, class_desc nvarchar(60), major_id int, thumbprint varbinary(32), crypt_type char(4), crypt_type_desc nvarchar(60), crypt_property varbinary(max));

-- Service Broker
CREATE TABLE sys.service_message_types (name sysname, message_type_id int, principal_id int, validation char(2), validation_desc nvarchar(60), xml_collection_id int);
CREATE TABLE sys.service_contracts (name sysname, service_contract_id int, principal_id int);
CREATE TABLE sys.service_contract_message_usages (service_contract_id int, message_type_id int, is_sent_by_initiator bit, is_sent_by_target bit);
CREATE TABLE sys.services (name sysname, service_id int, principal_id int, service_queue_id int);
CREATE TABLE sys.service_contract_usages (service_id int, service_contract_id int);
CREATE TABLE sys.routes (name sysname, route_id int, principal_id int, remote_service_name nvarchar(256), broker_instance nvarchar(128), lifetime datetime, address nvarchar(256), mirror_address nvarchar(256));
CREATE TABLE sys.remote_service_bindings (name sysname, remote_service_binding_id int, principal_id int, remote_service_name nvarchar(256), service_contract_id int, remote_principal_id int, is_anonymous_on bit);
CREATE TABLE sys.conversation_priorities (priority_id int, name sysname, service_contract_id int, local_service_id int, remote_service_name nvarchar(256), priority tinyint);

-- Full-text and search
CREATE TABLE sys.fulltext_catalogs (fulltext_catalog_id int, name sysname, path nvarchar(260), is_default bit, is_accent_sensitivity_on bit, data_space_id int, file_id int, principal_id int, is_importing bit);
CREATE TABLE sys.fulltext_indexes (object_id int, unique_index_id int, fulltext_catalog_id int, is_enabled bit, change_tracking_state char(1), change_tracking_state_desc nvarchar(60), has_crawl_completed bit,
  crawl_type char(1), crawl_type_desc nvarchar(60), data_space_id int, stoplist_id int, property_list_id int);
CREATE TABLE sys.fulltext_index_columns (object_id int, column_id int, type_column_id int, language_id int, statistical_semantics int);
CREATE TABLE sys.fulltext_stoplists (stoplist_id int, name sysname, create_date datetime, modify_date datetime, principal_id int);
CREATE TABLE sys.fulltext_stopwords (stoplist_id int, stopword nvarchar(64), language nvarchar(128), language_id int);
CREATE TABLE sys.registered_search_property_lists (property_list_id int, name sysname, create_date datetime, modify_date datetime, principal_id int);
CREATE TABLE sys.registered_search_properties (property_list_id int, property_set_guid uniqueidentifier, property_int_id int, property_name nvarchar(256), property_description nvarchar(512), property_id int);

-- INFORMATION_SCHEMA
CREATE TABLE INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS (CONSTRAINT_CATALOG nvarchar(128), CONSTRAINT_SCHEMA nvarchar(128), CONSTRAINT_NAME sysname, UNIQUE_CONSTRAINT_CATALOG nvarchar(128),
  UNIQUE_CONSTRAINT_SCHEMA nvarchar(128), UNIQUE_CONSTRAINT_NAME sysname, MATCH_OPTION varchar(7), UPDATE_RULE varchar(11), DELETE_RULE varchar(11));

-- SQL Server 2000 system tables (a 2000 server's script fills them)
CREATE TABLE sys.sysdatabases (name sysname, dbid smallint, sid varbinary(85), mode smallint, status int, status2 int, crdate datetime, reserved datetime, category int, cmptlevel tinyint, filename nvarchar(260), version smallint);
CREATE TABLE sys.syslogins (sid varbinary(85), status smallint, createdate datetime, updatedate datetime, accdate datetime, totcpu int, totio int, spacelimit int, timelimit int, resultlimit int,
  name sysname, dbname sysname, password sysname, language sysname, denylogin int, hasaccess int, isntname int, isntgroup int, isntuser int, sysadmin int, securityadmin int, serveradmin int,
  setupadmin int, processadmin int, diskadmin int, dbcreator int, bulkadmin int, loginname sysname);
CREATE TABLE sys.sysconfigures (value int, config int, comment nvarchar(255), status smallint);
CREATE TABLE sys.sysobjects (name sysname, id int, xtype char(2), uid smallint, info smallint, status int, base_schema_ver int, replinfo int, parent_obj int, crdate datetime, ftcatid smallint, schema_ver int, stats_schema_ver int, type char(2), userstat smallint, sysstat smallint, indexdel smallint, refdate datetime, version int, deltrig int, instrig int, updtrig int, seltrig int, category int, cache smallint);
CREATE TABLE sys.syscolumns (name sysname, id int, xtype tinyint, typestat tinyint, xusertype smallint, length smallint, xprec tinyint, xscale tinyint, colid smallint, xoffset smallint, bitpos tinyint, reserved tinyint, colstat smallint,
  cdefault int, domain int, number smallint, colorder smallint, autoval varbinary(8000), offset smallint, collationid int, language int, status tinyint, type tinyint, usertype smallint, printfmt varchar(255), prec smallint, scale int,
  iscomputed int, isoutparam int, isnullable int, collation sysname, tdscollation binary(5));
CREATE TABLE sys.syscomments (id int, number smallint, colid smallint, status smallint, ctext varbinary(8000), texttype smallint, language smallint, encrypted bit, compressed bit, text nvarchar(4000));
CREATE TABLE sys.sysusers (uid smallint, status smallint, name sysname, sid varbinary(85), roles varbinary(2048), createdate datetime, updatedate datetime, altuid smallint, password varbinary(256), gid smallint, environ varchar(255),
  hasdbaccess int, islogin int, isntname int, isntgroup int, isntuser int, issqluser int, isaliased int, issqlrole int, isapprole int);
CREATE TABLE sys.systypes (name sysname, xtype tinyint, status tinyint, xusertype smallint, length smallint, xprec tinyint, xscale tinyint, tdefault int, domain int, uid smallint, reserved smallint, collationid int,
  usertype smallint, variable bit, allownulls bit, type tinyint, printfmt varchar(255), prec smallint, scale tinyint, collation sysname);
CREATE TABLE sys.sysindexes (id int, status int, first binary(6), indid smallint, root binary(6), minlen smallint, keycnt smallint, groupid smallint, dpages int, reserved int, used int, rowcnt bigint, rowmodctr int,
  reserved3 int, reserved4 int, xmaxlen smallint, maxirow smallint, OrigFillFactor tinyint, StatVersion tinyint, reserved2 int, FirstIAM binary(6), impid smallint, lockflags smallint, pgmodctr int, keys varbinary(1088), name sysname, statblob image, maxlen int, rows int);
CREATE TABLE sys.sysindexkeys (id int, indid smallint, colid smallint, keyno smallint);
CREATE TABLE sys.sysforeignkeys (constid int, fkeyid int, rkeyid int, fkey smallint, rkey smallint, keyno smallint);
CREATE TABLE sys.sysconstraints (constid int, id int, colid smallint, spare1 tinyint, status int, actions int, error int);
CREATE TABLE sys.sysmembers (memberuid smallint, groupuid smallint);
CREATE TABLE sys.sysfilegroups (groupid smallint, allocpolicy smallint, status int, groupname sysname);
CREATE TABLE sys.sysfiles (fileid smallint, file_id smallint, groupid smallint, size int, maxsize int, growth int, status int, perf int, name sysname, filename nvarchar(260));
CREATE TABLE sys.sysfulltextcatalogs (ftcatid smallint, name sysname, status smallint, path nvarchar(260));
CREATE TABLE sys.sysproperties (id int, smallid smallint, type tinyint, name sysname, value sql_variant);
