// Stand-in for the ZENVOTRA REST API: serves /Api/{controller}/{action} from an in-memory store, and the built WASM app.
namespace ZenvotraApi;

public partial class Program
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls(DefaultUrl);
        var dataPath = builder.Configuration["DataPath"] ?? new[] { builder.Environment.ContentRootPath, AppContext.BaseDirectory }
            .Select(dir => Path.Combine(dir, "Data")).FirstOrDefault(Directory.Exists) ?? "Data";
        builder.Services.AddSingleton(new Store(dataPath));
        builder.Services.AddSingleton<Api>();

        var app = builder.Build();
        if (app.Environment.IsDevelopment())
            app.UseWebAssemblyDebugging();
        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();
        app.Map("/Api/{controller}/{action}", (HttpContext context, string controller, string action, Api api) =>
            api.HandleAsync(context, controller + "/" + action));
        app.MapFallbackToFile("index.html");
        app.Run();
    }
}
