// Stand-in for System.Data.OracleClient, which .NET 10 lacks: only the members the report calls.
// Each command goes to MariaDB through MySqlConnector, in the session's Oracle mode, so the
// given Oracle SQL runs unchanged; :NAME parameters are bound by name as @NAME.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OracleClient
{
    public enum OracleType
    {
        NVarChar
    }

    public class OracleConnection
    {
        public string ConnectionString;

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public OracleCommand CreateCommand()
        {
            return new OracleCommand { Connection = this };
        }
    }

    public class OracleParameter
    {
        public string ParameterName;
        public OracleType OracleType;
        public object Value;
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public OracleParameter Add(string name, OracleType type)
        {
            OracleParameter parameter = new OracleParameter { ParameterName = name, OracleType = type };
            Add(parameter);
            return parameter;
        }
    }

    public class OracleCommand
    {
        public OracleConnection Connection;
        public string CommandText;
        public OracleParameterCollection Parameters = new OracleParameterCollection();
    }

    public class OracleDataAdapter
    {
        private OracleCommand command;

        public OracleDataAdapter(OracleCommand command)
        {
            this.command = command;
        }

        public int Fill(DataSet dataSet)
        {
            using (MySqlConnection connection = new MySqlConnection(command.Connection.ConnectionString))
            {
                connection.Open();
                MySqlCommand mySqlCommand = connection.CreateCommand();
                mySqlCommand.CommandText = "SET SESSION sql_mode = 'ORACLE,EMPTY_STRING_IS_NULL'";
                mySqlCommand.ExecuteNonQuery();

                mySqlCommand.CommandText = Regex.Replace(command.CommandText, @":(\w+)", "@$1");
                foreach (OracleParameter parameter in command.Parameters)
                {
                    // The OracleType set on each parameter is dropped here, and MySqlConnector
                    // infers the type from the value, whereas OracleClient binds with the stated
                    // type.
                    mySqlCommand.Parameters.AddWithValue("@" + parameter.ParameterName, parameter.Value);
                }
                return new MySqlDataAdapter(mySqlCommand).Fill(dataSet);
            }
        }
    }
}
