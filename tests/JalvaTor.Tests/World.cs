/*
 * Starts the service in-process on loopback port 0, so the system picks a free port, reads the
 * address it bound, and points the app at it through JALVATOR_SERVER before starting the phone on
 * the app's assembly. Parallel runs are off because the phone and that variable are process-wide.
 */
using System.Globalization;
using JalvaTor.Service;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalvaTor.Tests;

// One service on a free loopback port and one phone for all tests; each test starts from a fresh install.
public class World : IDisposable
{
    public readonly WebApplication Service;
    public readonly Store Store;

    public World()
    {
        // Threads that don't set their own culture default to the invariant one, so formatting
        // doesn't follow the machine's settings.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Service = ServiceApp.Create(new[] { "--urls", "http://127.0.0.1:0", "--outbox", Path.GetTempFileName() });
        Service.StartAsync().GetAwaiter().GetResult();
        Store = Service.Services.GetRequiredService<Store>();
        var url = Service.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        Environment.SetEnvironmentVariable("JALVATOR_SERVER", url);
        Phone.Start(typeof(com.JalvaTor.com.Common).Assembly);
    }

    public void Dispose() => Service.StopAsync().GetAwaiter().GetResult();
}

[CollectionDefinition("phone")]
public class PhoneCollection : ICollectionFixture<World> { }
