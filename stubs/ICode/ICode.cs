// Stand-in for ICode (visual state machine): named variables, states of actions run on engine frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ICode
{
    public static class Category { public const string Transform = "Transform"; }

    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute { public readonly string category; public CategoryAttribute(string category) { this.category = category; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpUrlAttribute : Attribute { public readonly string url; public HelpUrlAttribute(string url) { this.url = url; } }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string text; public TooltipAttribute(string text) { this.text = text; } }

    /// <summary>A field marked [Shared] holds a state machine variable: bound by its Name when its state is entered.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SharedAttribute : Attribute { }

    public class OnVariableChangeEvent
    {
        readonly List<Action<object>> calls = new List<Action<object>>();
        public void AddListener(Action<object> call) { calls.Add(call); }
        public void Invoke(object value) { foreach (Action<object> c in calls.ToArray()) c(value); }
    }

    /// <summary>A named value; every set raises onVariableChange with the value, also an unchanged one.</summary>
    public class FsmVariable
    {
        public string Name;
        internal object value;
        public OnVariableChangeEvent onVariableChange = new OnVariableChangeEvent();

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                onVariableChange.Invoke(value);
            }
        }
    }

    public class FsmVariable<T> : FsmVariable
    {
        public FsmVariable() { value = default(T); }

        public new T Value
        {
            get { return base.Value is T t ? t : default(T); }
            set { base.Value = value; }
        }
    }

    public class FsmBool : FsmVariable<bool> { }
    public class FsmInt : FsmVariable<int> { }
    public class FsmVector3 : FsmVariable<Vector3> { }
    public class FsmGameObject : FsmVariable<GameObject> { }

    /// <summary>One step of a state: OnEnter once, then OnUpdate each frame until Finish().</summary>
    public abstract class StateAction
    {
        public ICodeBehaviour owner { get; internal set; }
        public bool IsFinished { get; private set; }

        internal void Enter(ICodeBehaviour behaviour)
        {
            owner = behaviour;
            IsFinished = false;
            OnEnter();
        }

        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public void Finish() { IsFinished = true; }
    }

    public class StateMachine
    {
        readonly Dictionary<string, FsmVariable> variables = new Dictionary<string, FsmVariable>();
        readonly Dictionary<string, StateAction[]> states = new Dictionary<string, StateAction[]>();
        StateAction[] current, pending;

        public FsmVariable GetVariable(string name)
        {
            FsmVariable v;
            return variables.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>Adds (or replaces) a variable under its Name.</summary>
        public T AddVariable<T>(T variable) where T : FsmVariable
        {
            variables[variable.Name] = variable;
            return variable;
        }

        /// <summary>Sets a variable's value; an unknown name becomes a new variable.</summary>
        public void SetVariable(string name, object value)
        {
            FsmVariable v = GetVariable(name) ?? AddVariable(new FsmVariable { Name = name });
            v.Value = value;
        }

        /// <summary>Adds a state; the first state added is the start state.</summary>
        public void AddState(string name, params StateAction[] actions)
        {
            states[name] = actions;
            if (current == null && pending == null) pending = actions;
        }

        /// <summary>The state is entered on the owner's next Update.</summary>
        public void SetState(string name) { pending = states[name]; }

        internal void Tick(ICodeBehaviour owner)
        {
            if (pending != null)
            {
                current = pending;
                pending = null;
                foreach (StateAction a in current)
                {
                    Bind(a);
                    a.Enter(owner);
                }
                return;
            }
            if (current == null) return;
            foreach (StateAction a in current)
                if (!a.IsFinished) a.OnUpdate();
        }

        void Bind(StateAction action)
        {
            foreach (FieldInfo f in action.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!typeof(FsmVariable).IsAssignableFrom(f.FieldType) || f.GetCustomAttribute<SharedAttribute>() == null) continue;
                FsmVariable local = (FsmVariable)f.GetValue(action);
                if (local == null || string.IsNullOrEmpty(local.Name)) continue;
                FsmVariable shared = GetVariable(local.Name);
                if (shared == null) AddVariable(local);
                else if (f.FieldType.IsInstanceOfType(shared)) f.SetValue(action, shared);
                else throw new InvalidOperationException("variable " + local.Name + " is not a " + f.FieldType.Name);
            }
        }
    }

    /// <summary>The component that owns and runs a state machine.</summary>
    public class ICodeBehaviour : MonoBehaviour
    {
        public StateMachine stateMachine = new StateMachine();

        void Update()
        {
            stateMachine.Tick(this);
        }
    }

    public static class FsmUtility
    {
        public static ICodeBehaviour GetBehaviour(GameObject gameObject)
        {
            return gameObject ? gameObject.GetComponent<ICodeBehaviour>() : null;
        }
    }
}

namespace ICode.Actions.UnityTransform
{
    /// <summary>An action on a transform: that of gameObject's Value, or of the owner when none is set.</summary>
    public abstract class TransformAction : StateAction
    {
        [Shared]
        public FsmGameObject gameObject;

        public Transform transform
        {
            get
            {
                GameObject target = gameObject != null && gameObject.Value ? gameObject.Value : owner.gameObject;
                return target.transform;
            }
        }
    }
}
