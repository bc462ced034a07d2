// Stand-in backend for FoodApp: see ServerApp. The address it listens on is the "Urls" setting (appsettings.json, or --urls).
using FoodApp.Server;

ServerApp.Build(args).Run();
