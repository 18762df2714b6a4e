/*
 * Hands input components to a fixed set of input plugins and runs those plugins each tick while
 * the shared enabled flag is set.
 */
using System;
using System.Collections.Generic;
using Svelto.ES.Legacy;
using Svelto.Ticker;

internal sealed class InputEngine : IEngine, ITickable, ITickableBase
{
    readonly EnabledFlag enabledFlag;
    List<IInputPlugin> inputPlugins;
    
    public InputEngine(EnabledFlag enabledFlag, params IInputPlugin[] inputPlugins)
    {
        this.enabledFlag = enabledFlag;
        // The plugins are copied into a new list when the engine is built.
        this.inputPlugins = new List<IInputPlugin>(inputPlugins);
    }
    
    public Type[] AcceptedComponents()
    {
        return new Type[]
        {
            typeof(IInputComponent)
        };
    }
    
    /// <summary>
    /// Every plugin gets each input component; components of other types are ignored.
    /// </summary>
    public void Add(IComponent component)
    {
        if (component is IInputComponent)
        {
            foreach (IInputPlugin plugin in inputPlugins)
            {
                plugin.RegisterComponent(component as IInputComponent);
            }
        }
    }
    
    public void Remove(IComponent component)
    {
        if (component is IInputComponent)
        {
            foreach (IInputPlugin plugin in inputPlugins)
            {
                plugin.UnregisterComponent(component as IInputComponent);
            }
        }
    }
    
    public void Tick(float deltasec)
    {
        // The tick time is not passed on, and plugins run in the order they were given.
        if (enabledFlag.isEnabled)
        {
            foreach (IInputPlugin plugin in inputPlugins)
            {
                plugin.Execute();
            }
        }
    }
}
