using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace TalmeLix
{
    /// <summary>
    /// This stores all the images we have so we don't have to load them twice.
    /// </summary>
    public class ResourceCollector
    {
	private static ResourceCollector Self;
	
	 /*
	 * Texture2D container
	 */
	private Dictionary<string, Texture2D> TexData;
	private ContentManager Content;
	private GraphicsDevice Device;

	private ResourceCollector()
	{

	}

	public static ResourceCollector Get()
	{
	    if (Self == null)
	    {
		Self = new ResourceCollector();
	    }

	    return Self;
	}

	public void LoadContent(ContentManager content, GraphicsDevice device)
	{
	    Content = content;
	    Device = device;
	    TexData = new Dictionary<string, Texture2D>();
	}

	/// <summary>
        /// Gets an image by string. Must be the content name in the pipeline.
        /// </summary>
        /// <param name="contentName">
        /// A <see cref="System.String"/> of the image's content name
        /// </param>
        /// <returns>
        /// A <see cref="Texture2D"/> for that image
        /// </returns>
        public Texture2D GetTexture(string contentName)
        {
            if (!TexData.ContainsKey(contentName))
            {
                TexData[contentName] = Content.Load<Texture2D>(contentName);
            }
            return TexData[contentName];
        }

        /// <summary>
        /// Gets an image by a filename.
        /// </summary>
        /// <param name="filename">
        /// A <see cref="System.String"/> of the image's filepath
        /// </param>
        /// <returns>
        /// A <see cref="Texture2D"/> for that image
        /// </returns>
        public Texture2D GetTextureFromFile(string filename)
        {
            if (!TexData.ContainsKey(filename))
            {
                TexData[filename] = Utilities.BitmapToTex2D(filename, Device);
            }
            return TexData[filename];
        }

        /// <summary>
        /// Tells you if an image is already in the registry or not
        /// </summary>
        /// <param name="resourceName">
        /// A <see cref="System.String"/> of the image's content name
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/> that is true if it's loaded
        /// and false otherwise.
        /// </returns>
        public bool IsTextureLoaded(string resourceName)
        {
            return TexData.ContainsKey(resourceName);
        }
    }
}
