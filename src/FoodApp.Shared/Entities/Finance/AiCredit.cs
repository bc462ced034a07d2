/*
 * One AI-credit entry for a user, with an integer amount, a date and an optional note.
 */
namespace FoodApp.Shared.Entities.Finance
{
    public class AiCredit
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int Amount { get; set; }
        public DateTime AtDate { get; set; }
        public string? Note { get; set; }
    }
}
