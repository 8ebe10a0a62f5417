// Stand-in for the ID-card verification service (VerifyIdcardv2): checks the number it is given and answers in the JSON shape UserIDDataRespone reads.
// Run: dotnet IdCardService.dll [port]; it prints its address and then the file of the certificate authority it
// made at start. Set https_proxy to the address and SSL_CERT_FILE to the file: it answers the CONNECT of the game's
// https URL, which stays as written, with a certificate for the host named, signed by that authority. It stops when
// its standard input closes.
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

var validity = (DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
using var caKey = RSA.Create(2048);
var caRequest = new CertificateRequest("CN=IdCardService test authority", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
caRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
using var ca = caRequest.CreateSelfSigned(validity.Item1, validity.Item2);
string caFile = Path.Combine(Path.GetTempPath(), "idcard-service-ca-" + Environment.ProcessId + ".pem");
File.WriteAllText(caFile, ca.ExportCertificatePem());
var certificates = new ConcurrentDictionary<string, X509Certificate2>();
X509Certificate2 CertificateFor(string host) => certificates.GetOrAdd(host, _ =>
{
    using var key = RSA.Create(2048);
    var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var names = new SubjectAlternativeNameBuilder();
    names.AddDnsName(host);
    request.CertificateExtensions.Add(names.Build());
    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
    using var signed = request.Create(ca, validity.Item1, validity.Item2, RandomNumberGenerator.GetBytes(8));
    using var withKey = signed.CopyWithPrivateKey(key);
    return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pfx), null);
});

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 0, listen =>
{
    // A proxy's part: read the CONNECT request, answer it, and go on with TLS in the tunnel.
    listen.Use(next => async connection =>
    {
        var input = connection.Transport.Input;
        while (true)
        {
            var read = await input.ReadAsync();
            var reader = new SequenceReader<byte>(read.Buffer);
            if (reader.TryReadTo(out ReadOnlySequence<byte> head, "\r\n\r\n"u8))
            {
                bool connect = Encoding.ASCII.GetString(head).StartsWith("CONNECT ");
                input.AdvanceTo(reader.Position);
                if (!connect) return;
                break;
            }
            input.AdvanceTo(read.Buffer.Start, read.Buffer.End);
            if (read.IsCompleted) return;
        }
        await connection.Transport.Output.WriteAsync("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray());
        await next(connection);
    });
    listen.UseHttps(new HttpsConnectionAdapterOptions { ServerCertificateSelector = (_, host) => CertificateFor(host ?? "localhost") });
}));
var app = builder.Build();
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
Console.WriteLine("http://127.0.0.1:" + new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port);
Console.WriteLine(caFile);
await Console.In.ReadToEndAsync();
await app.StopAsync();
File.Delete(caFile);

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
