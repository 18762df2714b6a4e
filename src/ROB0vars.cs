/*
 * Names of the audio events and animation clips that scripts refer to, grouped as the audio tool
 * lists them: game sounds, interface sounds and animation clips. Each name is the event or clip
 * it stands for.
 */
public static class ROB0vars
{
    public static class Sounds
    {
        public static class main
        {
            public const string DropShipLanding_open_ID = "DropShipLanding_open";
            public const string DropShipLanding_close_ID = "DropShipLanding_close";
            public const string DropShipLandingLightsOn_loopID = "DropShipLandingLightsOn_loop";
            public const string Railgun_Start01_ID = "Railgun_Start01";
            public const string Railgun_StartALL01_ID = "Railgun_StartALL01";
            public const string Railgun_StartLoop01_ID = "Railgun_StartLoop01";
            public const string Railgun_StartLoopALL_ID = "Railgun_StartLoopALL";
            public const string Railgun_Overheat01_ID = "Railgun_Overheat01";
            public const string Railgun_Stop02_ID = "Railgun_Stop02";
        }
    }

    public static class UI
    {
        public static class main
        {
            public const string UI_RangeOpen_ID = "UI_RangeOpen";
            public const string UI_RangeClose_ID = "UI_RangeClose";
            public const string UI_RangeBg_ID = "UI_RangeBg";
        }
    }

    public static class XAnimation
    {
        public const string animRangePopup_in = "RangePopup_in";
        public const string animRangePopup_out = "RangePopup_out";
    }
}
