using System.Collections.Generic;
using Svelto.Context;
using UnityEngine;
using Xunit;

public class UnityContextTests
{
    sealed class ProbeRoot : ICompositionRoot, IUnityContextHierarchyChangedListener
    {
        public static ProbeRoot Built;
        public readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        public readonly List<GameObject> Objects = new List<GameObject>();
        public int Initialized;

        public ProbeRoot() { Built = this; }
        public void OnContextInitialized() { Initialized++; }
        public void OnContextDestroyed() { }
        public void OnMonobehaviourAdded(MonoBehaviour component) { Behaviours.Add(component); }
        public void OnMonobehaviourRemoved(MonoBehaviour component) { }
        public void OnGameObjectAdded(GameObject entity) { Objects.Add(entity); }
        public void OnGameObjectRemoved(GameObject entity) { }
    }

    sealed class ProbeContext : UnityContext<ProbeRoot> { }

    sealed class Child : MonoBehaviour { }

    [Fact]
    public void BuildsTheRootOnAwakeAndInitializesItAfterTheFirstFrame()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("probe", () =>
        {
            var context = new GameObject("context");
            var child = new GameObject("child");
            child.transform.parent = context.transform;
            child.AddComponent<Child>();
            context.AddComponent<ProbeContext>();
        });
        ProbeRoot.Built = null;

        EngineHost.LoadScene("probe");

        var root = ProbeRoot.Built;
        Assert.NotNull(root);
        Assert.Equal(new[] { "context", "child" }, root.Objects.ConvertAll(o => o.name));
        Assert.Contains(root.Behaviours, b => b is Child);
        Assert.Contains(root.Behaviours, b => b is ProbeContext);
        Assert.Equal(0, root.Initialized);

        EngineHost.Frame();
        Assert.Equal(1, root.Initialized);
        EngineHost.Frame();
        Assert.Equal(1, root.Initialized);
    }
}
