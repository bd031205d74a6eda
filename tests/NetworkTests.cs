/*
 * Exercises EZN with three peers in one process: host is this test's own copy, while a and b are
 * separate copies with their own static state. Session hosts on a port and joins a then b, waiting
 * each time until the new id and its UserJoined event are seen. Got turns Received into sorted
 * "senderId msg" strings so arrival order does not matter. Each test uses its own port.
 */
using System.Collections.Generic;
using System.Linq;
using EasyNetwork;
using Xunit;

public class NetworkTests : SceneTest
{
    /// <summary>
    /// Own hooks this copy's EZN events so the host's events land in host.Events.
    /// </summary>
    readonly Peer host = Peer.Own(), a = new Peer(), b = new Peer();

    public override void Dispose()
    {
        // The joiners stop before the host does.
        b.Dispose(); a.Dispose(); host.Dispose();
        base.Dispose();
    }

    static string[] Got(Peer p) => p.Received.Select(r => r.senderId + " " + r.msg).OrderBy(m => m).ToArray();

    // The test's own copy hosts; a and b join one after the other.
    void Session(int port)
    {
        EZN.Host(port);
        a.Join(port);
        Assert.True(Peer.Until(() => a.CurrentId == 1 && host.Events.Contains("UserJoined 1"), host, a));
        b.Join(port);
        // b must reach id 2 and both earlier members must see it join before any test sends.
        Assert.True(Peer.Until(() => b.CurrentId == 2 && a.Events.Contains("UserJoined 2") && host.Events.Contains("UserJoined 2"), host, a, b));
    }

    [Fact]
    public void HostAndJoin()
    {
        Session(3101);
        Assert.Contains("Connected", host.Events);
        Assert.Contains("Connected", a.Events);
        Assert.Contains("Connected", b.Events);
        // The host's list and b's list, read by reflection in b's copy, both hold ids 0, 1 and 2.
        Assert.Equal(new[] { 0, 1, 2 }, EZN.Connections.OrderBy(i => i));
        Assert.Equal(new[] { 0, 1, 2 }, ((int[])b.Get("EasyNetwork.EZN", "Connections")).OrderBy(i => i));
    }

    [Fact]
    public void Messages()
    {
        Session(3102);
        // A uint argument selects the protocol overload and an int selects a connection id. Here,
        // protocol 1 reaches every peer, including a itself.
        a.Send("hello", 1u);
        string big = new string('x', 5000);
        // The 5000-character message checks that a large payload arrives intact.
        b.Send(big, 1u);
        // Connection id 2 sends only to b.
        a.Send(7, 2);
        EZN.Send("both", new[] { 1, 2 });
        // The expected counts are host 2, b 4 and a 3, which follow from the four sends above.
        Assert.True(Peer.Until(() => host.Received.Count == 2 && b.Received.Count == 4 && a.Received.Count == 3, host, a, b));
        // The extra wait shows that nothing beyond these counts arrives late.
        Peer.Wait(0.3, host, a, b);
        Assert.Equal(new[] { "1 hello", "2 " + big }, Got(host));
        Assert.Equal(new[] { "0 both", "1 7", "1 hello", "2 " + big }, Got(b));
        Assert.Equal(new[] { "0 both", "1 hello", "2 " + big }, Got(a));
    }

    [Fact]
    public void ConnectionProperties()
    {
        EZN.Host(3103);
        a.Join(3103);
        Assert.True(Peer.Until(() => a.CurrentId == 1, host, a));
        a.Ezn("SetCurrentProperty", "Username", "Ann");
        Assert.True(Peer.Until(() => host.Events.Contains("PropertyChange 1 Username Ann"), host, a));
        // b joins after Ann was set, so the property must already be visible when b first reads
        // it.
        b.Join(3103); // late: reads what was set before it came
        Assert.True(Peer.Until(() => b.CurrentId == 2, host, a, b));
        Assert.Equal("Ann", ((Dictionary<string, object>)b.Ezn("GetConnectionProperties", 1))["Username"]);
        a.Ezn("SetCurrentProperty", "Level", 3);
        b.Ezn("ForceCurrentProperty", "Class", "mage");
        // Setting on a reaches b, and forcing on b reaches a.
        Assert.True(Peer.Until(() => b.Events.Contains("PropertyChange 1 Level 3") && a.Events.Contains("PropertyChange 2 Class mage"), host, a, b));
        Assert.Equal(3, EZN.GetConnectionProperties(1)["Level"]);
        Assert.Equal("mage", EZN.GetConnectionProperties(2)["Class"]);
        Assert.Equal("mage", b.Ezn("GetCurrentProperty", "Class"));
    }

    [Fact]
    public void ServerProperties()
    {
        Session(3104);
        a.Ezn("SetServerProperty", "Map", "forest");
        b.Ezn("ForceServerProperty", "Round", 2);
        // Map must reach all three peers. Round is checked only at a.
        Assert.True(Peer.Until(() => new[] { a, b, host }.All(p => p.Events.Contains("ServerPropertyChange Map forest")) && a.Events.Contains("ServerPropertyChange Round 2"), host, a, b));
        Assert.Equal(2, EZN.GetServerProperty("Round"));
        Assert.Equal("forest", b.Ezn("GetServerProperty", "Map"));
        Assert.Equal(2, b.Ezn("GetServerProperty", "Round"));
    }

    [Fact]
    public void LeaveStopAndFailedConnect()
    {
        Session(3105);
        b.Ezn("Disconnect");
        Assert.True(Peer.Until(() => host.Events.Contains("UserLeft 2") && a.Events.Contains("UserLeft 2"), host, a, b));
        // After b disconnects, only ids 0 and 1 remain.
        Assert.Equal(new[] { 0, 1 }, EZN.Connections.OrderBy(i => i));
        EZN.Stop();
        Assert.True(Peer.Until(() => a.Events.Contains("Disconnected"), host, a));
        Assert.Contains("NetworkStop", host.Events);
        a.Join(3105);
        // Joining after the host stopped is expected to end in FailedToConnect.
        Assert.True(Peer.Until(() => a.Events.Contains("FailedToConnect"), a));
    }

    [Fact]
    public void AMessageSentAtConnectedIsTheSendersBeforeItKnowsItsId()
    {
        EZN.Host(3107);
        a.Join(3107);
        // a's Connected fires before the host steps, yet the message sent then is still credited
        // to sender 1.
        Assert.True(Peer.Until(() => a.Events.Contains("Connected"), a)); // the host has not yet stepped: a's id is still 0
        a.Send("early", 1u);
        Assert.True(Peer.Until(() => host.Received.Count == 1, host, a));
        Assert.Equal(new[] { "1 early" }, Got(host));
    }

    [Fact]
    public void AHandlerAddedAfterHostingHearsTheEvents()
    {
        var joined = new List<int>();
        EZN.Host(3108);
        EZN.OnUserJoined += joined.Add;
        a.Join(3108);
        // This result is not checked. The assertion below fails if the wait timed out.
        Peer.Until(() => joined.Count > 0, host, a);
        // The handler is removed before asserting so it does not outlive the test.
        EZN.OnUserJoined -= joined.Add;
        Assert.Equal(new[] { 1 }, joined);
    }

    [Fact]
    public void SendsGoingNowhereAreDropped()
    {
        // This send happens before any connection exists and is expected to be dropped.
        EZN.Send(100, 1u); // not connected yet
        Session(3106);
        // No connection has id 9, so both sends to it vanish.
        EZN.Send("lost", 9);
        a.Send("lost", 9);
        a.Send("after", 2);
        Assert.True(Peer.Until(() => b.Received.Count > 0, host, a, b));
        // Waiting after b's first message lets any stray message arrive before the emptiness
        // checks.
        Peer.Wait(0.2, host, a, b);
        Assert.Equal(new[] { "1 after" }, Got(b));
        Assert.Empty(host.Received);
        Assert.Empty(a.Received);
    }
}
