/*
 * A signed-in user enters a height and two weights on the tracker page. The test then checks the
 * rendered chart and figures, and the measures saved in the test server's store for that user.
 */
using Bunit;
using FoodApp.Shared.Enums;

namespace FoodApp.Tests;

public class TrackerTests : AppTest
{
    [Fact]
    public async Task Tracker_LogsWeightAndHeight_ThenShowsTheChartAndBmi()
    {
        var cut = await LoggedIn("/Tracker");
        Pick(cut, "", "Taille");
        Field(cut, "Valeur").Change("170");
        Click(cut, "Enregistrer");
        Pick(cut, "", "Poids");
        foreach (var weight in new[] { "160", "158" })
        {
            Field(cut, "Valeur").Change(weight);
            Click(cut, "Enregistrer");
        }

        Shows(cut, "Évolution du poids");
        Shows(cut, "24.8");
        Assert.NotEmpty(cut.FindComponents<ChartJs.Blazor.Chart>());
        var measures = TestServer.Store.BodyMeasures.Where(m => m.UserId == UserContext.User!.Id).ToList();
        // Assert.Equal compares the sequences in order, so the height must come before the two
        // weights, as they were entered.
        Assert.Equal(new[] { 170.0, 160.0, 158.0 }, measures.Select(m => m.MeasureValue));
        Assert.Equal(2, measures.Count(m => m.MeasureType == BodyMeasureType.Weight));
    }
}
