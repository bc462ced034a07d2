/*
 * Declares the tracker operations on body measures for a user context: adding one, and listing
 * them with nullable type and date-range filters.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;

namespace FoodApp.Shared.Interfaces
{
    public interface ITrackerBff
    {
        Task<BodyMeasure> AddBodyMeasure(UserContext authenticatedUser, BodyMeasure measure);
        Task<List<BodyMeasure>> GetBodyMeasures(UserContext authenticatedUser, BodyMeasureType? measureType, DateTime? startDate, DateTime? endDate);
    }
}
