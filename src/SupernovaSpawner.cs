/*
 * Plays the supernova sequence at a team base. It limits shortcuts to Escape, disables input and
 * builds the effect prefab from Resources. It then moves the effect's parts to an effect layer,
 * places it on the chosen base, tints it by side, hides the base itself and starts the effect. The
 * injected lookups turn a side into a machine id and then into that base's transform.
 */
using System;
using UnityEngine;
using Svelto.Factories;
using Svelto.IoC;

internal sealed class SupernovaSpawner
{
    private IGameObjectFactory gameObjectFactory;
    private TargetTransformRegistry targetLocator;
    private TargetAssignments teamSides;
    private GuiScreenController shortCuts;
    private EnabledFlag inputState;
    private TargetIndexTable teamTargets;
    private GameObjectNotifier recycler;

    [Inject]
    internal IGameObjectFactory GameObjectFactory
    {
        private get
        {
            return gameObjectFactory;
        }
        set
        {
            gameObjectFactory = value;
        }
    }

    [Inject]
    internal TargetTransformRegistry TargetLocator
    {
        private get
        {
            return targetLocator;
        }
        set
        {
            targetLocator = value;
        }
    }

    [Inject]
    internal TargetAssignments TeamSides
    {
        private get
        {
            return teamSides;
        }
        set
        {
            teamSides = value;
        }
    }

    [Inject]
    internal GuiScreenController ShortCuts
    {
        private get
        {
            return shortCuts;
        }
        set
        {
            shortCuts = value;
        }
    }

    [Inject]
    internal EnabledFlag InputState
    {
        private get
        {
            return inputState;
        }
        set
        {
            inputState = value;
        }
    }

    [Inject]
    internal TargetIndexTable TeamTargets
    {
        private get
        {
            return teamTargets;
        }
        set
        {
            teamTargets = value;
        }
    }

    [Inject]
    internal GameObjectNotifier Recycler
    {
        private get
        {
            return recycler;
        }
        set
        {
            recycler = value;
        }
    }

    public void SpawnSupernova(int a, Action b)
    {
        int side;
        // The side is the opposite of a for 0 and 1: a = 0 gives 1, and a = 1 or any other value
        // gives 0.
        if (a == 0)
        {
            side = 1;
        }
        else
        {
            side = 0;
        }
        int otherSide = side;
        // Shortcuts and input are restricted before the effect starts, and this method does not
        // re-enable them.
        ShortCuts.SetShortCutMode(ShortCutMode.OnlyEsc);
        InputState.isEnabled = false;
        GameObject gameObject = GameObjectFactory.Build(Resources.Load(StringResolver.ResolveString(85242582)) as GameObject);
        SupernovaEffect component = gameObject.GetComponent<SupernovaEffect>();
        MoveToEffectLayer(gameObject.transform);
        int machineID = TeamTargets.GetExtra(TargetType.TeamBase, otherSide);
        Transform transform = TargetLocator.Get(TargetType.TeamBase, machineID);
        // The effect sits at the base position plus the prefab's offsetFromBase and takes the
        // base's rotation.
        gameObject.transform.position = transform.position + component.offsetFromBase;
        gameObject.transform.rotation = transform.rotation;
        // The highlight flag is true when the chosen side is not the player's side.
        MaterialTinting.ApplyHighlight(!TeamSides.IsPlayerAt(otherSide), component.baseRoot);
        HideBase(transform);
        // a and the completion callback b go straight to the effect.
        component.StartEffect(a, b);
        Recycler.Notify(gameObject.gameObject);
    }

    private static void HideBase(Transform a)
    {
        // Deactivates the object that GameObjectUtility.GetRootObject returns, which hides
        // everything under it.
        GameObjectUtility.GetRootObject(a).SetActive(false);
    }

    private void MoveToEffectLayer(Transform a)
    {
        // GetComponentsInChildren includes a itself and, called this way, skips inactive objects.
        Transform[] componentsInChildren = a.GetComponentsInChildren<Transform>();
        Transform[] array = componentsInChildren;
        for (int i = 0; i < array.Length; i++)
        {
            Transform transform = array[i];
            // Only transforms on LayerIndex03 move, while every collider's object moves to
            // LayerIndex12 whatever its layer.
            if (transform.gameObject.layer == Layers.LayerIndex03)
            {
                transform.gameObject.layer = Layers.LayerIndex12;
            }
        }
        Collider[] componentsInChildren2 = a.GetComponentsInChildren<Collider>();
        Collider[] array2 = componentsInChildren2;
        for (int j = 0; j < array2.Length; j++)
        {
            Collider collider = array2[j];
            collider.gameObject.layer = Layers.LayerIndex12;
        }
    }
}
