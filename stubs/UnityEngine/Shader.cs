/* Stand-in for the engine's Shader: a named shader; Find gives one of that name. */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            if (!found.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                found[name] = shader;
            }
            return shader;
        }
    }
}
