// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Content): assets are read
// from plain files under RootDirectory instead of built .xnb files.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory = "";

        // A Texture2D from <name>.png, a SpriteFont from the font description <name>.spritefont,
        // a Song from its name alone. A missing file throws.
        public T Load<T>(string assetName)
        {
            string path = Path.Combine(Path.Combine(StorageContainer.TitleLocation, RootDirectory), assetName);
            if (typeof(T) == typeof(Song))
                return (T)(object)new Song(assetName);
            if (typeof(T) == typeof(SpriteFont))
            {
                XDocument description = XDocument.Load(path + ".spritefont");
                FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), Field(description, "Style"));
                return (T)(object)new SpriteFont(new Font(Field(description, "FontName"), float.Parse(Field(description, "Size"), System.Globalization.CultureInfo.InvariantCulture), style));
            }
            using (Stream file = File.OpenRead(path + ".png"))
            using (Image image = Image.FromStream(file))
                return (T)(object)new Texture2D(image);
        }

        static string Field(XDocument description, string name)
        {
            return description.Descendants(name).First().Value.Trim();
        }
    }
}
