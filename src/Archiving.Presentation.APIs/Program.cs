/*
 * Configures and starts the web API. It registers Serilog console logging, a SQLite context,
 * AutoMapper, the scoped domain services, controllers with FluentValidation, JWT bearer
 * authentication and a CORS policy allowing any origin. On startup it creates the database and
 * seeds it, then serves requests. Seeding runs only when EnsureCreated has just created the
 * database, so an existing database is left untouched. The seeded permissions are found by
 * reflecting over AuthorizeFilter attributes on controllers, so each page/action the filter checks
 * has a row granting it to the admin role.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using Archiving.Core.Common;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.Account;
using Archiving.Core.DataModels.ViewModels.Account.Validators;
using Archiving.Core.Mapping;
using Archiving.Core.Services.Account;
using Archiving.Core.Services.DashBoard;
using Archiving.Core.Services.DirectoryManagement;
using Archiving.Core.Services.Document;
using Archiving.Core.Services.Premissions;
using Archiving.Core.Services.Search;
using Archiving.Presentation.APIs.Filters;
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;

Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
builder.Host.UseSerilog();

// The connection string is read from the "Archiving" entry under ConnectionStrings.
builder.Services.AddDbContext<ArchivingContext>(options => options.UseSqlite(configuration.GetConnectionString("Archiving")));
builder.Services.AddHttpContextAccessor();
// HttpHelper supplies the CurrentUser that AuthorizeFilter reads, and it relies on the HTTP
// context accessor registered above.
builder.Services.AddScoped<IHttpHelper, HttpHelper>();
builder.Services.AddAutoMapper(typeof(MappingProfile));

builder.Services.AddScoped<IUserService, UserService>();
builder.Services.AddScoped<ICompanyService, CompanyService>();
builder.Services.AddScoped<IRolesService, RolesService>();
builder.Services.AddScoped<IGroupService, GroupService>();
builder.Services.AddScoped<IPageActionService, PageActionService>();
builder.Services.AddScoped<IPermissionService, PermissionService>();
builder.Services.AddScoped<IUserSchemaService, UserSchemaService>();
builder.Services.AddScoped<ISchemaService, SchemaService>();
builder.Services.AddScoped<ISchemaCategoryService, SchemaCategoryService>();
builder.Services.AddScoped<IDocumentExtensionService, DocumentExtensionService>();
builder.Services.AddScoped<IMetaDataService, MetaDataService>();
builder.Services.AddScoped<IDocumentService, DocumentService>();
builder.Services.AddScoped<IDocumentActionsService, DocumentActionsService>();
builder.Services.AddScoped<IDirectoryService, DirectoryService>();
builder.Services.AddScoped<IDirectoryActionsService, DirectoryActionsService>();
builder.Services.AddScoped<IDirectorySchemaService, DirectorySchemaService>();
builder.Services.AddScoped<IDirectoryPremissionsService, DirectoryPremissionsService>();
builder.Services.AddScoped<IDocumentPremissionsService, DocumentPremissionsService>();
builder.Services.AddScoped<IDocumentSimpleSearchService, DocumentSimpleSearchService>();
builder.Services.AddScoped<IDocumentAdvancedSearchService, DocumentAdvancedSearchService>();
builder.Services.AddScoped<IAdminDashBoardService, AdminDashBoardService>();
builder.Services.AddScoped<IUserDashBoardService, UserDashBoardService>();

// IgnoreCycles writes a repeated reference in an entity graph as null rather than failing
// serialization on navigation loops.
builder.Services.AddControllers()
    .AddJsonOptions(options => options.JsonSerializerOptions.ReferenceHandler = ReferenceHandler.IgnoreCycles);
// Validators found in the assembly holding LoginVMValidator run automatically on bound models, and
// their failures are added to model state.
builder.Services.AddFluentValidationAutoValidation();
builder.Services.AddValidatorsFromAssemblyContaining<LoginVMValidator>();

// Incoming bearer tokens are checked against the parameters UserService.TokenValidation builds
// from configuration.
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
    options.TokenValidationParameters = UserService.TokenValidation(configuration));
builder.Services.AddCors(options => options.AddPolicy("CorsPolicy", policy => policy.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader()));

var app = builder.Build();

// A scope is created because the context is registered as scoped and cannot come from the root
// provider.
using (var scope = app.Services.CreateScope())
{
    var context = scope.ServiceProvider.GetRequiredService<ArchivingContext>();
    // EnsureCreated returns true only when it created the database, and it applies no migrations.
    if (context.Database.EnsureCreated())
        Seed(context, configuration);
}

app.UseCors();
// Authentication runs before the controllers are mapped, so the user is set on the request before
// AuthorizeFilter runs.
app.UseAuthentication();
app.MapControllers();
app.Run();

// One company on the storage root, the admin role and user, a PageAction for every (page, action) that an [AuthorizeFilter] names, all granted to the admin role.
static void Seed(ArchivingContext context, IConfiguration configuration)
{
    // Storage:Root must be set, because GetFullPath throws on null. CreateDirectory does nothing
    // when the folder already exists.
    var root = Path.GetFullPath(configuration["Storage:Root"]);
    Directory.CreateDirectory(root);
    var company = new Company { Name = "Archiving", MainDirectoryPath = root };
    context.Companies.Add(company);
    // Saving here assigns company.Id, which the role and user need for CompanyId.
    context.SaveChanges();
    var role = new Role { Name = nameof(Archiving.Shared.Enums.Roles.Admin), CompanyId = company.Id };
    context.Roles.Add(role);
    var admin = new User { Name = "Admin", Email = configuration["Admin:Email"], CompanyId = company.Id, Role = role };
    // The hash is computed from Admin:Password, which must be present in configuration.
    admin.PasswordHash = new PasswordHasher<User>().HashPassword(admin, configuration["Admin:Password"]);
    context.Users.Add(admin);
    // Each attribute on a controller class or any of its methods gives a (Page, Action) pair. For
    // example, DocumentController with [AuthorizeFilter("View")] gives ("Document", "View").
    // Distinct compares the tuples by value, so the same pair from the class and a method, or from
    // two methods, becomes one PageAction.
    var pageActions = typeof(Program).Assembly.GetTypes()
        .Where(type => typeof(ControllerBase).IsAssignableFrom(type))
        .SelectMany(type => type.GetCustomAttributes<AuthorizeFilter>()
            .Concat(type.GetMethods().SelectMany(method => method.GetCustomAttributes<AuthorizeFilter>()))
            .Select(filter => (Page: type.Name[..^"Controller".Length], filter.Action)))
        .Distinct()
        .Select(pair => new PageAction { Page = pair.Page, Action = pair.Action });
    // Each PageAction is new, so it is inserted through the Permission's navigation property and
    // linked to the admin role.
    foreach (var pageAction in pageActions)
        context.Permissions.Add(new Permission { Role = role, PageAction = pageAction });
    // A single save inserts the role, the admin user, the page actions and their permissions
    // together.
    context.SaveChanges();
}

public partial class Program { }
