// Stand-in backend: the user of a request, from its Bearer token.
using FoodApp.Shared.Dto;

namespace FoodApp.Server;

public class Session(Store store, Auth auth, IHttpContextAccessor http)
{
    private UserContext? _current;

    public string BaseUri
    {
        get
        {
            var request = http.HttpContext!.Request;
            return $"{request.Scheme}://{request.Host}";
        }
    }

    public string? Language => TryCurrent()?.User?.Language;

    public UserContext Current => TryCurrent() ?? throw new BffException("Unauthorized", 401);

    public UserContext? TryCurrent()
    {
        if (_current != null)
            return _current;
        var header = http.HttpContext?.Request.Headers.Authorization.ToString() ?? "";
        var token = header.StartsWith("Bearer ") ? header["Bearer ".Length..] : null;
        var userId = auth.ValidateToken(token);
        var user = store.Users.FirstOrDefault(u => u.Id == userId);
        if (user == null)
            return null;
        _current = new UserContext { User = user.ToAuthDto(), AccessToken = token };
        return _current;
    }
}
