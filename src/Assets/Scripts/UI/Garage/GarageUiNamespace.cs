/*
 * The namespace of the garage's interface scripts, which several files name in a using
 * directive; its classes stand in the global and Mothership namespaces.
 */
namespace Assets.Scripts.UI.Garage
{
}
