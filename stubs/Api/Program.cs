// Replacement for the app's web service, which can't be had here: the routes the app calls,
// under /api, doing the work in memory, seeded from data.json (regions and cities, products,
// about and water slides, discount codes). Start: dotnet run --project stubs/Api --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.DependencyInjection;

DravaRex.Api.ApiServer.Create(args).Run();

namespace DravaRex.Api
{
    public static class ApiServer
    {
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.Configure<JsonOptions>(options => options.SerializerOptions.PropertyNamingPolicy = null);
            var store = new Store(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject());
            builder.Services.AddSingleton(store);
            var app = builder.Build();

            app.MapPost("/api/user/login", (JsonObject user) => store.Login(user));
            app.MapPost("/api/user/sinup", (JsonObject user) => store.SignUp(user));
            app.MapPost("/api/user/update", (JsonObject user) => store.Update(user));
            app.MapPost("/api/user/data", (JsonObject user) => store.UserData((int)user["UserId"]));
            app.MapPost("/api/user/coupon", (JsonObject discount) => store.Coupon(discount));
            app.MapPost("/api/user/contactUs", (JsonObject message) => store.Contact(message));
            app.MapPost("/api/order/add", (JsonObject order) => store.AddOrder(order));
            app.MapPost("/api/order/rating", (JsonObject rating) => store.Rate(rating));
            app.MapGet("/api/order/get/{userId}", (int userId) => store.Orders(userId));
            app.MapGet("/api/Places", () => store.Data["Regions"]);
            app.MapGet("/api/Produtcs/{userId}", (int userId) => store.Data["Products"]);
            app.MapGet("/api/Content/AboutUs", () => store.Data["AboutUs"]);
            app.MapGet("/api/Content/AboutWater", () => store.Data["AboutWater"]);
            return app;
        }
    }

    /// <summary>
    /// Users, orders, used discount codes and contact messages, kept in memory.
    /// </summary>
    public class Store
    {
        private readonly List<JsonObject> users = new List<JsonObject>();
        private readonly List<JsonObject> orders = new List<JsonObject>();
        private readonly HashSet<string> usedCoupons = new HashSet<string>();

        public Store(JsonObject data)
        {
            Data = data;
        }

        public JsonObject Data { get; }
        public List<JsonObject> Messages { get; } = new List<JsonObject>();

        public JsonObject Login(JsonObject login)
        {
            lock (this)
                return Copy(users.FirstOrDefault(u => Text(u, "email") == Text(login, "email") && Text(u, "password") == Text(login, "password")));
        }

        public JsonObject SignUp(JsonObject user)
        {
            lock (this)
            {
                if (!string.IsNullOrEmpty(Text(user, "email")) && users.Any(u => Text(u, "email") == Text(user, "email")))
                    return new JsonObject { ["UserId"] = 0, ["code"] = 111 };
                user["UserId"] = users.Count + 1;
                users.Add(user);
                return Copy(user);
            }
        }

        public JsonObject Update(JsonObject user)
        {
            lock (this)
            {
                var index = users.FindIndex(u => (int)u["UserId"] == (int)user["UserId"]);
                if (index < 0)
                    return Copy(null);
                users[index] = user;
                return Copy(user);
            }
        }

        public JsonObject UserData(int userId)
        {
            lock (this)
                return Copy(users.FirstOrDefault(u => (int)u["UserId"] == userId));
        }

        /// <summary>
        /// A known code gives "success" once for each user, then "used"; any other code "invalid".
        /// </summary>
        public JsonObject Coupon(JsonObject discount)
        {
            lock (this)
            {
                var code = Text(discount, "Code");
                if (!Data["Coupons"].AsArray().Any(c => (string)c == code))
                    discount["Case"] = "invalid";
                else if (usedCoupons.Add(discount["UserId"] + "/" + code))
                    discount["Case"] = "success";
                else
                    discount["Case"] = "used";
                return discount;
            }
        }

        public bool AddOrder(JsonObject order)
        {
            lock (this)
            {
                order["Id"] = orders.Count + 1;
                order["Code"] = (1000 + orders.Count + 1).ToString();
                order["Date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                order["Status"] = "New";
                orders.Add(order);
                return true;
            }
        }

        public JsonArray Orders(int userId)
        {
            lock (this)
                return new JsonArray(orders.Where(o => (int)o["IdUser"] == userId).Select(o => o.DeepClone()).ToArray());
        }

        public bool Rate(JsonObject rating)
        {
            lock (this)
            {
                var order = orders.FirstOrDefault(o => (int)o["Id"] == (int)rating["OrderId"]);
                if (order == null)
                    return false;
                order["Rate"] = rating["Rate"]?.DeepClone();
                order["RateNotes"] = rating["Notes"]?.DeepClone();
                return true;
            }
        }

        public bool Contact(JsonObject message)
        {
            lock (this)
                Messages.Add(message);
            return true;
        }

        private static string Text(JsonObject obj, string name)
        {
            return obj[name]?.ToString();
        }

        /// <summary>
        /// The stored user as the app receives it; no user is UserId 0.
        /// </summary>
        private static JsonObject Copy(JsonObject user)
        {
            return user == null ? new JsonObject { ["UserId"] = 0 } : user.DeepClone().AsObject();
        }
    }
}
