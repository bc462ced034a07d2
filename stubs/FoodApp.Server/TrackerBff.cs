// Stand-in backend: the user's body measures.
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Server;

public class TrackerBff(Store store) : ITrackerBff
{
    public Task<BodyMeasure> AddBodyMeasure(UserContext authenticatedUser, BodyMeasure measure)
    {
        measure.Id = store.NextId();
        measure.UserId = authenticatedUser.User!.Id;
        store.BodyMeasures.Add(measure);
        return Task.FromResult(measure);
    }

    public Task<List<BodyMeasure>> GetBodyMeasures(UserContext authenticatedUser, BodyMeasureType? measureType, DateTime? startDate, DateTime? endDate)
    {
        return Task.FromResult(store.BodyMeasures.Where(m => m.UserId == authenticatedUser.User!.Id
                && (measureType == null || m.MeasureType == measureType)
                && (startDate == null || m.Date >= startDate)
                && (endDate == null || m.Date <= endDate))
            .OrderBy(m => m.Date).ToList());
    }
}
