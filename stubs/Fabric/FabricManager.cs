/* Stand-in for Fabric's FabricManager: keeps the language the audio would be localised to. */
namespace Fabric
{
    public sealed class FabricManager
    {
        private static FabricManager _instance;

        public static FabricManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FabricManager();
                }
                return _instance;
            }
        }

        public string Language { get; private set; }

        public void SetLanguageByName(string language)
        {
            Language = language;
        }
    }
}
