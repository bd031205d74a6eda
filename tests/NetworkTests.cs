using System.Linq;
using EasyNetwork;
using Xunit;

public class NetworkTests : SceneTest
{
    readonly Peer host = Peer.Own(), a = new Peer(), b = new Peer();

    public override void Dispose()
    {
        b.Dispose(); a.Dispose(); host.Dispose();
        base.Dispose();
    }

    static string[] Got(Peer p) => p.Received.Select(r => r.senderId + " " + r.msg).ToArray();

    // The test's own copy hosts; a and b join one after the other.
    void Session(int port)
    {
        EZN.Host(port);
        a.Join(port);
        Assert.True(Peer.Until(() => a.CurrentId == 1 && host.Events.Contains("UserJoined 1"), host, a));
        b.Join(port);
        Assert.True(Peer.Until(() => b.CurrentId == 2 && a.Events.Contains("UserJoined 2") && host.Events.Contains("UserJoined 2"), host, a, b));
    }

    [Fact]
    public void HostAndJoin()
    {
        Session(3101);
        Assert.Contains("Connected", host.Events);
        Assert.Contains("Connected", a.Events);
        Assert.Contains("Connected", b.Events);
        Assert.Equal(new[] { 0, 1, 2 }, EZN.Connections.OrderBy(i => i));
        Assert.Equal(new[] { 0, 1, 2 }, ((int[])b.Get("EasyNetwork.EZN", "Connections")).OrderBy(i => i));
    }

    [Fact]
    public void Messages()
    {
        Session(3102);
        a.Send("hello", 1u);
        string big = new string('x', 5000);
        b.Send(big, 1u);
        a.Send(7, 2);
        Assert.True(Peer.Until(() => host.Received.Count == 2 && b.Received.Count == 3, host, a, b));
        Peer.Wait(0.3, host, a, b);
        Assert.Equal(new[] { "1 hello", "2 " + big }, Got(host));
        Assert.Equal(new[] { "1 hello", "2 " + big, "1 7" }, Got(b));
        Assert.Equal(new[] { "1 hello", "2 " + big }, Got(a));
    }
}
