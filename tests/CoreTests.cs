/*
 * Checks the notification base class and the singleton base under a reset host. Test
 * parallelization is turned off for the assembly because the tests share static state such as the
 * host and singleton instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreTests
{
    private class Listener : MonoBase
    {
        public readonly List<EventInfo> received = new List<EventInfo>();

        protected override void Start()
        {
            base.Start();
            AddListener("CORE_TEST", info => received.Add(info));
        }
    }

    private class Single : MonoSingleton<Single>
    {
    }

    [Fact]
    public void ListenerGetsPostedArgumentsUntilItsObjectIsDestroyed()
    {
        Host.Reset();
        var listener = new GameObject("listener").AddComponent<Listener>();
        // One frame runs Start, which registers the listener; a post made before that would reach
        // nothing.
        Host.Step(Host.FrameTime);

        Notification.Post("CORE_TEST", "chest", 3);
        Assert.Single(listener.received);
        Assert.Equal(2, listener.received[0].Count);
        Assert.Equal("chest", listener.received[0].Get<string>(0));
        Assert.Equal(3, listener.received[0].Get<int>(1));

        // Once its object is destroyed, the listener no longer receives posts.
        Object.Destroy(listener.gameObject);
        Notification.Post("CORE_TEST", "again");
        Assert.Single(listener.received);
    }

    [Fact]
    public void SingletonIsTheSceneInstanceOrANewOne()
    {
        Host.Reset();
        var held = new GameObject("held").AddComponent<Single>();
        Assert.Same(held, Single.Get);

        // After a reset, Get finds no scene instance, creates one and keeps returning it.
        Host.Reset();
        var created = Single.Get;
        Assert.NotNull(created);
        Assert.NotSame(held, created);
        Assert.Same(created, Single.Get);
    }
}
