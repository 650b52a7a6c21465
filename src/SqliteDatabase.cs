using System;
using System.Data;
using System.Data.SQLite;

/// <summary>
/// One open connection to a SQLite file, for running statements with parameters.
/// </summary>
public class SqliteDatabase : IDisposable
{
    private readonly SQLiteConnection connection;

    public SqliteDatabase(string path)
    {
        connection = new SQLiteConnection("Data Source=" + path);
        connection.Open();
    }

    /// <summary>
    /// Runs a statement that takes no parameters.
    /// </summary>
    public int d(string sql)
    {
        return f(sql, null);
    }

    /// <summary>
    /// Runs a statement and gives the number of rows it changed.
    /// </summary>
    public int f(string sql, SQLiteParameter[] parameters)
    {
        using (SQLiteCommand command = CreateCommand(sql, parameters))
        {
            return command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs a query and gives its rows.
    /// </summary>
    public DataTable n(string sql, SQLiteParameter[] parameters)
    {
        using (SQLiteCommand command = CreateCommand(sql, parameters))
        using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
        {
            DataTable table = new DataTable();
            adapter.Fill(table);
            return table;
        }
    }

    private SQLiteCommand CreateCommand(string sql, SQLiteParameter[] parameters)
    {
        SQLiteCommand command = new SQLiteCommand(sql, connection);
        if (parameters != null)
        {
            command.Parameters.AddRange(parameters);
        }
        return command;
    }

    public void Dispose()
    {
        connection.Dispose();
    }
}
