/*
 * The Pit's announcer: plays the voice line of the named audio event.
 */
using Fabric;

namespace Simulation.Pit
{
    internal sealed class AnnouncementPlayer
    {
        public void PlayAnnouncement(string announcement)
        {
            EventManager.Instance.PostEvent(announcement, EventAction.PlaySound);
        }
    }
}
