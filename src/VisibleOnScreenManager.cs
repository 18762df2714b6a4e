/*
 * Plain holder for kinematic info that views fill in after injection.
 */
using Svelto.IoC;

sealed public class VisibleOnScreenManager
{
   public ToggleKinematicInfo kinematicInfo;

}
