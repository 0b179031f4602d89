using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using ModelResolution;
using ServerObjectLookup;

namespace FunctionParameters
{
    /// <summary>
    /// Reads the parameters of the functions, in order, each under its function; the nameless
    /// parameter 0 is the return value of a scalar function.
    /// </summary>
    internal class FunctionParameterReader : ServerObjectLookupBase
    {
        public FunctionParameterReader()
            : base(DbObjectType.Function | DbObjectType.TableValuedFunction | DbObjectType.Aggregate, "Function Parameters")
        {
        }

        public override string GetQuery(string database)
        {
            if (IsSqlServer2005())
            {
                return PreprocessQuery(Queries.FunctionsParameters2005, new KeyValuePair<string, object>[] { Is2008Variable() });
            }
            return Queries.FunctionsParameters2000;
        }

        public override void Read(IDataReader reader)
        {
            SqlParameterModel model = new SqlParameterModel(GetLocation());
            model.Name = reader.Get("parameter_name", string.Empty);
            model.Direction = model.Name.Length == 0 ? ParameterDirection.ReturnValue
                : reader.Get("is_output", false) ? ParameterDirection.Output : ParameterDirection.Input;
            model.Default = reader.Get<string>("default_value", null);
            model.IsReadOnly = reader.Get("is_readonly", false);
            model.AddReference(GetReference(reader, "type_name", true));
            AttachToParent(model, reader.GetString(reader.GetOrdinal("schema_name")), reader.GetString(reader.GetOrdinal("function_name")));
        }
    }
}
