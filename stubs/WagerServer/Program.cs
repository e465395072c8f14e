// Stand-in for the game's wager server, which can't be had here and is not rebuilt: it takes the
// table's wager posts on loopback, at the port of Game.ApiBaseUrl, prints them and answers with the
// member record of the last one.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();
app.MapPost("/api/WagerAPI/InsertWager", async (HttpRequest request) =>
{
    List<Wager> wagers;
    try
    {
        wagers = await request.ReadFromJsonAsync<List<Wager>>();
    }
    catch (Exception e) when (e is JsonException || e is InvalidOperationException)
    {
        return Results.BadRequest();
    }
    if (wagers == null || wagers.Count == 0)
        return Results.BadRequest();
    foreach (var wager in wagers)
        Console.WriteLine($"wager: member '{wager.MemberName}' ({wager.MemberId}), bet {wager.BetAmount}, win {wager.WinAmount}, coins {wager.NoOfCoins}");
    var last = wagers[wagers.Count - 1];
    return Results.Json(new { id = last.MemberId, name = last.MemberName, coins = last.NoOfCoins, tickets = last.NoOfTicket });
});
Console.WriteLine("wager server on http://localhost:5123");
app.Run("http://localhost:5123");

record Wager(string MemberId, string MemberName, int BetAmount, int WinAmount, int NoOfCoins, int NoOfTicket);
