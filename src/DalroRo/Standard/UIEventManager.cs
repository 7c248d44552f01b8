/*
 * Lets UI events call public methods on configured components by name. An event first selects a
 * task with SetTaskName, then pushes arguments one at a time, then passes a method name to Call.
 * Call invokes that method by reflection on the task's Target with the pushed arguments in push
 * order. The task name persists between calls until it is changed, and the argument list persists
 * until Call clears it.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using UnityEngine;
namespace DalroRo.Standard {
public class UIEventManager : MonoBehaviour {

    [Serializable]
    public class UIEventTarget {
        public string Name;
        [BelteMex.ProgramTool.ComponentSelect]
        public Component Target;
    }
    public UIEventTarget[] Tasks;
    private UIEventTarget task;
    private string taskName = string.Empty;

    private List<object> paramList;
    private GameObject tempGameObject;
    private Dictionary<string, UIEventTarget> dic;

    /// <summary>
    /// Tasks are indexed by Name; when two entries share a name, the later one wins.
    /// </summary>
    private void Awake() {
        paramList = new List<object>();
        dic = new Dictionary<string, UIEventTarget>();
        for (int i = 0; i < Tasks.Length; i++) {
            dic[Tasks[i].Name] = Tasks[i];
        }
    }

    public void SetTaskName(string name) {
        if (name != null)
            taskName = name;
        else
            taskName = string.Empty;
    }

    public void PushStringParam(string param) {
        paramList.Add(param);
    }

    public void PushIntParam(int param) {
        paramList.Add(param);
    }
    public void PushFloatParam(float param) {
        paramList.Add(param);
    }

    public void SetTempGameObject(GameObject go) {
        tempGameObject = go;
    }
    public void PushComponent(string componentName) {
        // SetTempGameObject must be called first; the component is looked up by its type name.
        paramList.Add(tempGameObject.GetComponent(componentName));
    }
    public void PushGameObject(GameObject go) {
        paramList.Add(go);
    }

    /// <summary>
    /// An unknown task name, a missing Target or an empty method name skips the invocation
    /// silently. The binding flags allow only public instance methods declared on the target's own
    /// type, not inherited ones. The overload is picked from the runtime types of the pushed
    /// arguments, so they must match the signature in order and count.
    /// </summary>
    public void Call(string method) {
        try {
            dic.TryGetValue(taskName, out task);
            if (task != null && task.Target != null && !string.IsNullOrEmpty(method)) {
                System.Type type = task.Target.GetType();
                type.InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public, null, task.Target, paramList.ToArray());
            }
        }
        finally {
            // Parameters are cleared even when nothing was invoked or the call threw, so stale
            // arguments never carry over to the next call.
            paramList.Clear();
        }
    }

}
}
