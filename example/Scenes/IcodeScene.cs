/*
 * Builds a small transform hierarchy, a free Mover and an inactive FSM object whose ICode state
 * machine gets four states: idle, reorder, convert and move. Each state runs transform actions on
 * those objects. Printed registers each result variable with the machine and logs its new value on
 * every change. Panel is the click target that switches states and reports the hierarchy. The FSM
 * object is activated only after all states and variables exist.
 */
using System.Linq;
using ICode;
using ICode.Actions.UnityTransform;
using UnityEngine;

/// <summary>
/// ICode's transform actions: a parent (moved, turned 90° about Y, scaled 2) with children A, B, C, a
/// Mover, and an FSM object whose states run the actions. `click FSM Enter reorder|convert|move`
/// enters a state; `click FSM Report` prints the children's order and the Mover's position.
/// </summary>
static class IcodeScene
{
    public class Panel : MonoBehaviour
    {
        public Transform mover;
        public Transform[] children;

        public void Enter(string state)
        {
            Debug.Log("[ICode] state " + state);
            // The state name comes straight from the click argument, so it must match a name given
            // to AddState.
            GetComponent<ICodeBehaviour>().stateMachine.SetState(state);
        }

        public void Report()
        {
            // Sorting by sibling index prints the current child order, not the array's order.
            // After reorder, A,B,C becomes C,A,B, then C,B,A, then B,C,A.
            Debug.Log("[ICode] children of Parent: " + string.Join(" ", children.OrderBy(t => t.GetSiblingIndex()).Select(t => t.name)));
            Debug.Log("[ICode] Mover at " + Show(mover.position));
        }
    }

    static string Show(object value)
    {
        if (value is Vector3 v)
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##;-0.##;0}, {1:0.##;-0.##;0}, {2:0.##;-0.##;0})", v.x, v.y, v.z);
        // GameObjects print by name and everything else by ToString.
        return value is GameObject go ? go.name : value.ToString();
    }

    static FsmGameObject On(GameObject go) { return new FsmGameObject { Value = go }; }
    static FsmVector3 V(float x, float y, float z) { return new FsmVector3 { Value = new Vector3(x, y, z) }; }

    static T Printed<T>(StateMachine sm, T variable) where T : FsmVariable
    {
        // The listener captures variable to print its name beside each new value.
        sm.AddVariable(variable).onVariableChange.AddListener(value => Debug.Log("[ICode] " + variable.Name + " = " + Show(value)));
        return variable;
    }

    [Scene("icode")]
    public static void Build()
    {
        GameObject parent = new GameObject("Parent"), a = new GameObject("A"), b = new GameObject("B"), c = new GameObject("C");
        foreach (GameObject child in new[] { a, b, c }) child.transform.parent = parent.transform;
        parent.transform.position = new Vector3(1, 2, 3);
        parent.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        parent.transform.localScale = new Vector3(2, 2, 2);
        GameObject mover = new GameObject("Mover");

        GameObject fsm = new GameObject("FSM");
        fsm.SetActive(false);
        StateMachine sm = fsm.AddComponent<ICodeBehaviour>().stateMachine;
        Panel panel = fsm.AddComponent<Panel>();
        panel.children = new[] { a.transform, b.transform, c.transform };
        panel.mover = mover.transform;
        sm.AddState("idle");
        sm.AddState("reorder",
            new SetAsFirstSibling { gameObject = On(c) },
            new SetAsLastSibling { gameObject = On(a) },
            new SetSiblingIndex { gameObject = On(b), index = new FsmInt { Value = 0 } },
            new GetSiblingIndex { gameObject = On(a), store = Printed(sm, new FsmInt { Name = "indexOfA" }) },
            new GetRoot { gameObject = On(b), store = Printed(sm, new FsmGameObject { Name = "rootOfB" }) });
        sm.AddState("convert",
            new InverseTransformPoint { gameObject = On(parent), position = V(5, 2, 3), store = Printed(sm, new FsmVector3 { Name = "localPoint" }) },
            new InverseTransformDirection { gameObject = On(parent), direction = V(1, 0, 0), store = Printed(sm, new FsmVector3 { Name = "localDirection" }) },
            new InverseTransformVector { gameObject = On(parent), vector = V(4, 0, 0), store = Printed(sm, new FsmVector3 { Name = "localVector" }) });
        sm.AddState("move",
            new Translate { gameObject = On(mover), translation = V(0, 0, 2), space = Space.World, deltaTime = new FsmBool { Value = true } });
        fsm.SetActive(true);
    }
}
