// Stand-in for the ID-card verification service (VerifyIdcardv2): checks the number it is given and answers in the JSON shape UserIDDataRespone reads.
// Run: dotnet IdCardService.dll [port]; it prints its address, serves requests sent to it as the http_proxy
// (absolute-form targets, so the game's URL stays as written), and stops when its standard input closes.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
var app = builder.Build();
app.Urls.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "0"));
// The signing key the service shares with the game (the game's skeyValue).
string secret = Environment.GetEnvironmentVariable("IDCARD_SECRET_KEY") ?? "YOUR_SECRET_KEY";
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

app.MapGet("/release/idcard/VerifyIdcardv2", (HttpRequest req) =>
{
    string date = req.Headers["X-Date"], source = req.Headers["X-Source"], auth = req.Headers["Authorization"];
    string expected = Convert.ToBase64String(new HMACSHA1(Encoding.UTF8.GetBytes(secret)).ComputeHash(Encoding.UTF8.GetBytes("x-date: " + date + "\nx-source: " + source)));
    if (string.IsNullOrEmpty(auth) || !auth.Contains("signature=\"" + expected + "\""))
        return Results.Json(Answer(401, "HMAC signature does not match", null, null, null), json, statusCode: 401);
    string name = req.Query["realName"], card = ((string)req.Query["cardNo"] ?? "").ToUpperInvariant();
    Console.WriteLine("[IdCardService] " + card + " " + name);
    if (string.IsNullOrWhiteSpace(name)) return Results.Json(Answer(210301, "姓名不能为空", name, card, null), json);
    string why = Check(card, out var info);
    return Results.Json(Answer(why == null ? 0 : 210304, why ?? "成功", name, card, info), json);
});

await app.StartAsync();
Console.WriteLine(app.Urls.First());
await Console.In.ReadToEndAsync();
await app.StopAsync();

static object Answer(int code, string reason, string name, string card, object info) => new
{
    error_code = code, reason,
    result = new { realname = name, idcard = card, isok = info != null, IdCardInfor = info },
};

// Reads an 18-digit number (area, birthday, sequence, ISO 7064 check digit) or an old 15-digit one
// (area, 2-digit year of the 1900s, sequence); the sequence's last digit is odd for a man.
static string Check(string card, out object info)
{
    info = null;
    if (card.Length != 15 && card.Length != 18) return "身份证号码长度错误";
    if (!card.Take(17).All(char.IsAsciiDigit) || !(char.IsAsciiDigit(card[^1]) || (card.Length == 18 && card[^1] == 'X'))) return "身份证号码格式错误";
    string birth = card.Length == 18 ? card.Substring(6, 8) : "19" + card.Substring(6, 6);
    if (!DateTime.TryParseExact(birth, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var birthday) || birthday > DateTime.Today)
        return "身份证号码出生日期错误";
    if (card.Length == 18)
    {
        int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        int sum = weights.Select((w, i) => w * (card[i] - '0')).Sum();
        if ("10X98765432"[sum % 11] != card[17]) return "身份证号码校验位错误";
    }
    info = new { area = card.Substring(0, 6), sex = (card[card.Length == 18 ? 16 : 14] - '0') % 2 == 1 ? "男" : "女", birthday = birthday.ToString("yyyy-MM-dd") };
    return null;
}
