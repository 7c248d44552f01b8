// The library's one short example (dotnet run --project example -- --library): one small scene built from
// the maker's library components, driven through the stand-in's pointer and player loop, printing what
// changes. A card is dragged with UIDrag onto a DalroRo dock panel; its drop ends the first of a
// StepManager's two steps (the second grows a star) and runs an ObjectCommand program that counts drops.
using System;
using System.Collections.Generic;
using BelteMex;
using BelteMex.ProgramTool.Command;
using BelteMex.StepAnimation;
using BelteMex.UnityUI;
using DalroRo.Standard;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Library
{
    /// <summary>
    /// The canvas object that Add parents every object under, so Run must create it before the
    /// first Add.
    /// </summary>
    static GameObject s_Root;

    static T Add<T>(string name, float width = 100, float height = 100, float x = 0, float y = 0) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(s_Root.transform, false);
        var rt = go.AddComponent<RectTransform>();
        (rt.sizeDelta, rt.anchoredPosition) = (new Vector2(width, height), new Vector2(x, y));
        go.AddComponent<Image>();
        // Each object already has an Image, so Add<Image> gets back that Image instead of adding a
        // second one.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Turns a position measured from the screen centre into screen pixels. On a 1920x1080 screen,
    /// Screen(-300, 0) is (660, 540). The scaler's reference resolution is the screen size, so one
    /// canvas unit is one pixel and this point lies on the card at anchored x -300.
    /// </summary>
    static Vector2 Screen(float x, float y) => new Vector2(UnityEngine.Screen.width / 2f + x, UnityEngine.Screen.height / 2f + y);

    public static int Run()
    {
        PlayerLoop.RealTimePacing = false;
        s_Root = new GameObject("UI");
        s_Root.SetActive(false);
        s_Root.AddComponent<RectTransform>();
        s_Root.AddComponent<Canvas>();
        var scaler = s_Root.AddComponent<CanvasScaler>();
        (scaler.uiScaleMode, scaler.screenMatchMode) = (CanvasScaler.ScaleMode.ScaleWithScreenSize, CanvasScaler.ScreenMatchMode.Expand);
        scaler.referenceResolution = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
        // Lets pointer events hit the Images that Add puts on every object.
        s_Root.AddComponent<GraphicRaycaster>();
        var settings = new GameObject("Settings").AddComponent<CustomSetting>();
        settings.MainCamera = new GameObject("Camera").AddComponent<Camera>();

        // The drag and drop: UIDrag hands its press, drag and drop to the DalroRo Project.
        var drag = s_Root.AddComponent<UIDrag>();
        var project = s_Root.AddComponent<Project>();
        (drag.CustomSetting, drag.ModifyCloneOnly) = (settings, false);
        (drag.DoDestroyObjectMethod, drag.ObjectFilterMethod, drag.ObjectModifierMethod, drag.ObjectUpdateMethod) = ("DoDestroyObject", "ObjectFilter", "ObjectModifier", "ObjectUpdate");
        // All four behaviour slots point to the one Project, the object the four method names
        // above belong to.
        drag.CurMonoBehaviour1 = drag.CurMonoBehaviour2 = drag.CurMonoBehaviour3 = drag.CurMonoBehaviour4 = project;
        (project.CustomSetting, project.UIRoot, project.UIDragSystem) = (settings, s_Root, drag);
        project.Hint_A = project.Hint_B = project.Hint_C = project.Hint_D = project.Hint = new GameObject[0];
        // The dock is centred at x 300, the card at x -300, and the scripted drag below runs
        // between those two points.
        var dock = Add<DockPanel>("Dock", 200, 200, 300, 0);
        (dock.IsActive, dock.UIRoot) = (true, s_Root);
        project.DockPanels = new[] { dock };
        var card = Add<ObjectInfo>("Card", 100, 100, -300, 0);
        (card.IsClone, card.Area) = (true, new[] { dock.gameObject });
        var wrapper = s_Root.AddComponent<ObjectInfoMethodWrapper>();
        // When the card's drag ends, the wrapper's OnUp method is called by name. The listeners
        // added to Actiono_Up further down run the program and send the first step's signal.
        card.OnDragEndInfo = new[] { new DelegateInformation { TargetBehaviour = wrapper, TargetMethod = "OnUp" } };

        // The program: drops = drops + 1.
        var program = s_Root.AddComponent<ObjectCommand>();
        // The dictionary must exist before AddVariable puts "drops" in it.
        program.Variables = new Dictionary<string, DataNode>();
        program.AddVariable("drops", DataType.Integer);
        var drops = new VariableNode(program).Default();
        drops.Name = "drops";
        var one = new DataNode(program).Default(DataType.Integer);
        one.Value = 1;
        // A second node with the same name writes "drops". The first node only reads it. Together
        // they form drops = drops + 1, so each invoke adds one.
        var count = new VariableNode(program).Default();
        count.Name = "drops";
        count.IsSet = true;
        count.ValueToSet = new OperatorNode(program) { Operator = OperatorType.Add, Item1 = drops, Item2 = one };
        program.Root = new ActionNode(program) { Action = count };

        // The steps: the first waits for the drop's signal, the second grows the star.
        var manager = s_Root.AddComponent<StepManager>();
        var star = Add<Image>("Star", 80, 80, 0, 300).transform;
        // The star starts at scale zero, so the second step's lerp up to Vector3.one can be seen
        // in the printed scale.
        star.localScale = Vector3.zero;
        // Builds one main step: a start node whose Next is a single pipeline, whose only substep
        // is a Signal, and whose Target is an end node. The signal is handed out so that the
        // caller decides when the step ends.
        MainStep Step(string name, out SubStep signal)
        {
            var end = s_Root.AddComponent<StepNode>();
            (end.Wait, end.Next) = (new StepPipeline[0], new StepPipeline[0]);
            var pipe = Add<StepPipeline>(name + " pipeline");
            signal = Add<SubStep>(name + " signal");
            (signal.Type, signal.Manager, signal.Pipeline) = (SubStep.StepType.Signal, manager, pipe);
            (pipe.Name, pipe.Target, pipe.SubSteps) = (name, end, new[] { signal });
            var start = Add<StepNode>(name + " start");
            (start.Wait, start.Next) = (new StepPipeline[0], new[] { pipe });
            var step = Add<MainStep>(name);
            (step.StepName, step.Manager, step.StartNode, step.Pipelines) = (name, manager, start, new[] { pipe });
            return step;
        }
        var first = Step("drag the card", out var dropped);
        var second = Step("see the star", out var seen);
        var grow = Add<StepStartAction>("grow");
        (grow.Type, grow.Flag, grow.TargetTransform, grow.Scale) = (StepStartAction.ActionType.Scale, StepStartAction.StartActionFlag.DoLerp, star, Vector3.one);
        // The grow action belongs to the second step, so the star only grows once the drop's
        // signal has ended the first step.
        second.BeginActionList = new[] { grow };
        manager.MainSteps = new[] { first, second };
        wrapper.Actiono_Up.AddPersistentListener(program.Invoke);
        // Persistent listeners run in the order they were added, so the drop is counted before the
        // steps move on.
        wrapper.Actiono_Up.AddPersistentListener(dropped.SendSignal);

        s_Root.SetActive(true);
        PlayerLoop.RunFor(0.5f);
        Console.WriteLine("step " + manager.StepIndex + " '" + manager.MainSteps[manager.StepIndex].StepName + "', card at " + ((RectTransform)card.transform).anchoredPosition + ", drops " + program.GetInt("drops"));

        // Presses on the card, moves it in six 100-pixel steps from x -200 to x 300, then releases
        // it over the dock's centre. A frame is stepped after each move so the drag handlers see
        // every position.
        UIPointer.Down(Screen(-300, 0));
        PlayerLoop.Step();
        for (int i = 1; i <= 6; i++)
        {
            UIPointer.Move(Screen(-300 + 100 * i, 0));
            PlayerLoop.Step();
        }
        UIPointer.Up(Screen(300, 0));
        PlayerLoop.RunFor(0.6f);
        Console.WriteLine("dropped: card docked in " + card.transform.parent.name + " (dock holds " + dock.DockedObject.name + "), drops " + program.GetInt("drops"));
        Console.WriteLine("step " + manager.StepIndex + " '" + manager.MainSteps[manager.StepIndex].StepName + "', star scale " + star.localScale);

        // Nothing else sends the second step's signal, so it is sent by hand here to finish the
        // last step.
        seen.SendSignal();
        PlayerLoop.RunFor(0.6f);
        Console.WriteLine("steps finished: " + manager.Finished);
        return 0;
    }
}
