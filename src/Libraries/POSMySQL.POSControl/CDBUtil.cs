// Database utility of the POS site: opens the connection named in Web.config and runs queries.
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public IDbConnection EstablishConnection()
        {
            // Throws NullReferenceException if Web.config has no "POSConnection" entry. The
            // connection is returned already open, and the caller must close it.
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSConnection"].ConnectionString);
            conn.Open();
            return conn;
        }

        public DataTable List(string sql, MySqlConnection conn)
        {
            DataTable rs = new DataTable();
            // Fill leaves an already open connection open, so the caller's connection stays usable
            // for further queries.
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(sql, conn))
            {
                adapter.Fill(rs);
            }
            return rs;
        }
    }
}
