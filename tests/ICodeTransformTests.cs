/*
 * Runs ICode transform actions inside state machines on an ICodeBehaviour and checks sibling
 * order, root lookup, world-to-local conversions and translation while EngineHost steps frames.
 * Actions store results in named variables read back with GetVariable, and SetState switches which
 * state's actions run; the first state added runs without a switch.
 */
using ICode;
using ICode.Actions.UnityTransform;
using UnityEngine;
using Xunit;

public class ICodeTransformTests
{
    /// <summary>
    /// Wrap a GameObject or a vector in the FSM value types the actions take.
    /// </summary>
    static FsmGameObject On(GameObject go) { return new FsmGameObject { Value = go }; }
    static FsmVector3 V(float x, float y, float z) { return new FsmVector3 { Value = new Vector3(x, y, z) }; }

    /// <summary>
    /// Compares vectors within a 0.001 distance to absorb rotation rounding.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void TransformActionsRunInStates()
    {
        EngineHost.Reset();
        GameObject parent = new GameObject("Parent"), a = new GameObject("A"), b = new GameObject("B"), c = new GameObject("C");
        foreach (GameObject child in new[] { a, b, c }) child.transform.parent = parent.transform;
        parent.transform.position = new Vector3(1, 2, 3);
        parent.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        parent.transform.localScale = new Vector3(2, 2, 2);
        ICodeBehaviour fsm = new GameObject("FSM").AddComponent<ICodeBehaviour>();
        StateMachine sm = fsm.stateMachine;
        // Children start as A, B, C; first-sibling C gives C, A, B, last-sibling A gives C, B, A,
        // and index 0 for B gives B, C, A, so A ends at index 2.
        sm.AddState("reorder",
            new SetAsFirstSibling { gameObject = On(c) },
            new SetAsLastSibling { gameObject = On(a) },
            new SetSiblingIndex { gameObject = On(b), index = new FsmInt { Value = 0 } },
            new GetSiblingIndex { gameObject = On(a), store = new FsmInt { Name = "indexOfA" } },
            new GetRoot { gameObject = On(b), store = new FsmGameObject { Name = "rootOfB" } });
        // Parent at (1,2,3), turned 90° about Y and scaled 2: the point (5,2,3) lies 4 units along
        // world X from it, which maps to local +Z and halves to (0,0,2); the direction ignores
        // scale, giving (0,0,1); the vector (4,0,0) ignores position but not scale, giving
        // (0,0,2).
        sm.AddState("convert",
            new InverseTransformPoint { gameObject = On(parent), position = V(5, 2, 3), store = new FsmVector3 { Name = "point" } },
            new InverseTransformDirection { gameObject = On(parent), direction = V(1, 0, 0), store = new FsmVector3 { Name = "direction" } },
            new InverseTransformVector { gameObject = On(parent), vector = V(4, 0, 0), store = new FsmVector3 { Name = "vector" } });
        // Translate without a gameObject moves the FSM's own object; with deltaTime on, 2 units
        // per second over fifty 0.02 s steps comes to (0,0,2).
        sm.AddState("move", new Translate { translation = V(0, 0, 2), space = Space.World, deltaTime = new FsmBool { Value = true } });

        EngineHost.Step();
        Assert.Equal(new[] { 2, 0, 1 }, new[] { a.transform.GetSiblingIndex(), b.transform.GetSiblingIndex(), c.transform.GetSiblingIndex() });
        Assert.Equal(2, sm.GetVariable("indexOfA").Value);
        Assert.Same(parent, sm.GetVariable("rootOfB").Value);

        sm.SetState("convert");
        EngineHost.Step();
        Near(new Vector3(0, 0, 2), (Vector3)sm.GetVariable("point").Value);
        Near(new Vector3(0, 0, 1), (Vector3)sm.GetVariable("direction").Value);
        Near(new Vector3(0, 0, 2), (Vector3)sm.GetVariable("vector").Value);

        sm.SetState("move");
        EngineHost.Step();
        for (int i = 0; i < 50; i++) EngineHost.Step(0.02f);
        Near(new Vector3(0, 0, 2), fsm.transform.position);
    }

    [Fact]
    public void EveryFrameKeepsConvertingAndTranslateMovesInSelfSpacePerFrame()
    {
        EngineHost.Reset();
        GameObject parent = new GameObject("Parent"), mover = new GameObject("Mover");
        mover.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        StateMachine sm = new GameObject("FSM").AddComponent<ICodeBehaviour>().stateMachine;
        // 'once' is computed when the state starts and 'each' on every frame; after the parent
        // moves to x 1 only 'each' updates, to 5 − 1 = 4.
        sm.AddState("run",
            new InverseTransformPoint { gameObject = On(parent), position = V(5, 0, 0), store = new FsmVector3 { Name = "once" } },
            new InverseTransformPoint { gameObject = On(parent), position = V(5, 0, 0), store = new FsmVector3 { Name = "each" }, everyFrame = true },
            new Translate { gameObject = On(mover), translation = V(0, 0, 1), space = Space.Self, deltaTime = new FsmBool() });
        EngineHost.Step();
        parent.transform.position = new Vector3(1, 0, 0);
        EngineHost.Step();
        EngineHost.Step();
        Near(new Vector3(5, 0, 0), (Vector3)sm.GetVariable("once").Value);
        Near(new Vector3(4, 0, 0), (Vector3)sm.GetVariable("each").Value);
        // The mover's 90° Y turn sends its local +Z along world +X, and the default FsmBool leaves
        // deltaTime off, so each frame it moves adds a whole unit.
        Near(new Vector3(2, 0, 0), mover.transform.position);
    }
}
