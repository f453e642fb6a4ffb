// Runs one procedure per command and prints its outputs; creates the database from the schema
// when its file does not exist yet.
using System.Globalization;
using GeneXus.Programs;
using Microsoft.Data.Sqlite;

string file = DataStoreUtil.DatabaseFile("Default");
if (!File.Exists(file))
{
    using var db = new SqliteConnection("Data Source=" + file);
    db.Open();
    using var create = db.CreateCommand();
    create.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"));
    create.ExecuteNonQuery();
}
switch (args.FirstOrDefault())
{
    case "ui":
        new prcverificaui().execute(DateTime.Parse(args[1], CultureInfo.InvariantCulture), decimal.Parse(args[2], CultureInfo.InvariantCulture), out bool supera);
        Console.WriteLine($"supera: {supera}");
        break;
    case "adjunto":
        new prcprocesarcorreosadjuntos().execute(long.Parse(args[1]), long.Parse(args[2]), long.Parse(args[3]), out bool procesado, out short errorBool, out string error);
        Console.WriteLine($"procesado: {procesado}\nerrorBool: {errorBool}\nerror: {error}");
        break;
    case "acksobre":
        new procesaracksobreee().execute(long.Parse(args[1]), long.Parse(args[2]), out string msg, out bool failed);
        Console.WriteLine($"error: {failed}\nmsg: {msg}");
        break;
    default:
        Console.WriteLine("usage: ui FECHA TOTAL | adjunto EMPRESA MENSAJE ADJUNTO | acksobre EMPRESA MENSAJE");
        break;
}
