/*
 * A user's subscription record whose status text decides whether it counts as active or as a
 * trial. The payment and Stripe identifiers are excluded from JSON.
 */
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Entities.Finance
{
    public class Subscription
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string? PlanId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? TrialEndDate { get; set; }
        public string? Status { get; set; }

        [JsonIgnore]
        public string? PaymentMethod { get; set; }
        [JsonIgnore]
        public string? StripeSessionId { get; set; }
        [JsonIgnore]
        public string? StripeSubscriptionId { get; set; }
        [JsonIgnore]
        public string? StripeCustomerId { get; set; }
        public DateTime? CanceledAt { get; set; }
        public DateTime? CancelsAt { get; set; }

        /// <summary>
        /// A trial counts as active. The comparison is exact and case-sensitive, so a null or any
        /// other status returns false.
        /// </summary>
        public bool IsActive()
        {
            return Status == "active" || Status == "trialing";
        }

        public bool IsTrial()
        {
            return Status == "trialing";
        }
    }
}
