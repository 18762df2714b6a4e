/*
 * The mark of an object that wants to hear from the container once its [Inject] members are
 * filled: the container then calls its OnDependenciesInjected.
 */
internal interface ComponentBase2 : Svelto.IoC.IInjectable
{
}
