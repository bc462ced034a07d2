/*
 * Holds a kitchen with its owner, admin and member ids and its recipes, ingredients and menus,
 * serialized under short JSON keys. IsAdminUser and IsUser check the current user id against these
 * role fields. The extension MapInput builds or updates a kitchen from save input, makes the
 * caller the owner and replaces null id arrays with empty ones, which the role checks need.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Shared.Entities;

public class Kitchen
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("nm")]
    public string Name { get; set; }
    
    [JsonPropertyName("ouid")]
    public int OwnerUserId { get; set; }
    
    [JsonPropertyName("auid")]
    public int[] AdminUserIds { get; set; } = null!;
    
    [JsonPropertyName("uids")]
    public int[] UserIds { get; set; } = null!;
    
    /**SURCHARGES*/
    [JsonPropertyName("r")]
    public virtual List<Recipe> Recipes { get; set; }

    [JsonPropertyName("i")]
    public virtual List<Ingredient> Ingredients { get; set; }

    [JsonPropertyName("m")]
    public virtual List<Menu> Menus { get; set; }

    /**CUSTOM CODE*/
    [JsonPropertyName("hasas")]
    [NotMapped]
    public bool HasAnActiveSubscription { get; set; }

    /// <summary>
    /// True for the owner or any listed admin; plain members are excluded.
    /// </summary>
    public bool IsAdminUser(UserContext userContext)
    {
        return OwnerUserId == userContext.User.Id || AdminUserIds.Contains(userContext.User.Id);
    }
    
    /// <summary>
    /// True for the owner, an admin or a plain member.
    /// </summary>
    public bool IsUser(UserContext userContext)
    {
        return OwnerUserId == userContext.User.Id 
               || AdminUserIds.Contains(userContext.User.Id) 
               || UserIds.Contains(userContext.User.Id);
    }
}

public static class KitchenExtentions
{
    /// <summary>
    /// Id and Name change only when the input gives them, but OwnerUserId is always set to the
    /// passed user. Without the empty-array defaults, Contains in the role checks would throw on
    /// null.
    /// </summary>
    public static void MapInput(this Kitchen kitchen, IKitchenBff.KitchenSaveInput input, UserDto user)
    {
        kitchen.Id = input.Id ?? kitchen.Id;
        kitchen.Name = input.Name ?? kitchen.Name;
        kitchen.OwnerUserId = user.Id;
        kitchen.AdminUserIds ??= new int[] { };
        kitchen.UserIds ??= new int[] { };
    }
}
