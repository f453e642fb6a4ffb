/*
 * Builds one SQLite database per test class in a temporary folder. DATASTORE_DEFAULT points at its
 * file, so Exec and Value, and the programs under test, all reach the same file.
 */
using Microsoft.Data.Sqlite;
using Xunit;

// The database is named by an environment variable, so the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A database file made from the schema for one test class, with the parameters set.</summary>
public sealed class Database : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("facturacion").FullName;

    public Database()
    {
        string file = Path.Combine(folder, "Default.db");
        Environment.SetEnvironmentVariable("DATASTORE_DEFAULT", file);
        Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
        // The attachment folder gets a trailing slash, and the schema directory is the test output
        // folder, where ACKSobre.xsd is looked up by name.
        Exec("INSERT INTO Parametros VALUES ('MAILCARPETAENVIOADJUNTOS', @p0), ('DIRECTORIOESQUEMAS', @p1), ('XSDACKSOBREEE', 'ACKSobre.xsd'), ('NAMESPACECFE', 'http://cfe.dgi.gub.uy'), ('ARCHIVODEBUG', @p2)",
            Path.Combine(folder, "adjuntos") + "/", AppContext.BaseDirectory, Path.Combine(folder, "debug.log"));
    }

    public void Exec(string sql, params object[] values)
    {
        using var db = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("DATASTORE_DEFAULT"));
        db.Open();
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        // Values bind by position, so the first value fills @p0 and the next fills @p1.
        for (int i = 0; i < values.Length; i++)
            cmd.Parameters.AddWithValue("@p" + i, values[i]);
        cmd.ExecuteNonQuery();
    }

    public string Value(string sql)
    {
        using var db = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("DATASTORE_DEFAULT"));
        db.Open();
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        // A NULL result reads as an empty string.
        return Convert.ToString(cmd.ExecuteScalar()) ?? "";
    }

    public void Dispose()
    {
        // Pooled connections can keep the file open, so they are cleared first to let the folder
        // be deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(folder, true);
    }
}
