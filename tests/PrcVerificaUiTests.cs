/*
 * Checks prcverificaui, which converts a total to indexed units at the rate in force on a date and
 * compares the result with TOPE_UI.
 */
using GeneXus.Programs;
using Xunit;

public class PrcVerificaUiTests(Database db) : IClassFixture<Database>
{
    [Fact]
    public void ComparesTheTotalInUnitsAtTheRateInForceWithTopeUi()
    {
        db.Exec("INSERT INTO Parametros VALUES ('TOPE_UI', '5000.5'); INSERT INTO UnidadesIndexadas VALUES ('2026-03-01', 2), ('2026-03-20', 4)");
        DateTime fecha = new DateTime(2026, 3, 15);
        Assert.True(Supera(fecha, 10002));
        // At the rate of 2, 10001 is 5000.5 units, equal to the cap, and still counts as exceeding
        // it. 10000 is 5000 units and does not.
        Assert.True(Supera(fecha, 10001));
        Assert.False(Supera(fecha, 10000));
        // A date before the first rate gives false even for the largest total.
        Assert.False(Supera(new DateTime(2026, 2, 28), 10002));
    }

    private static bool Supera(DateTime fecha, decimal total)
    {
        new prcverificaui().execute(fecha, total, out bool supera);
        return supera;
    }
}
