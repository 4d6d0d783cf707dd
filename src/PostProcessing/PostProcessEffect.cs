/*
 * Chains post-processing components into one pass: each is loaded, updated and drawn in list
 * order. During Draw the effect's input texture feeds the first component, and every later
 * component reads the texture of the one before it. The inputTexture and outputRT fields come from
 * the base class. After Draw, outputRT holds the last component's render target, which
 * OutputTexture exposes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PostProcessing
    {
    /// <summary>
    /// Basic set of post processing components, used to: initialize, update and draw each component by provided order in this class.
    /// </summary>
    public class PostProcessEffect : PostProcessBase
        {
        /// <summary>
        /// A list of post processing components.
        /// </summary>
        protected List<PostProcessComponent> components;

        public Texture2D InputTexture
            {
            get { return inputTexture; }
            set { inputTexture = value; }
            }

        public RenderTarget2D OutputTexture
            {
            get { return outputRT; }
            set { outputRT = value; }
            }

        public List<PostProcessComponent> Components
            {
            get { return components; }
            }

        public override bool IsFinal
            {
            get { return base.IsFinal; }
            // Only the component that is last in the list when this is set gets the flag;
            // components added afterwards do not inherit it. With an empty list, only the base
            // value is set.
            set
                {
                base.IsFinal = value;
                if (components.Count > 0)
                    {
                    components[components.Count - 1].IsFinal = value;
                    }
                }
            }

        public PostProcessEffect(ContentManager content, GraphicsDevice gDevice) : base(content, gDevice)
            {
            components = new List<PostProcessComponent>();
            }

        public void AddComponent(PostProcessComponent component)
            {
            components.Add(component);
            }

        public void RemoveComponent(PostProcessComponent component)
            {
            components.Remove(component);
            }

        public override void LoadContent()
            {
            base.LoadContent();

            foreach (PostProcessComponent item in components)
                {
                item.LoadContent();
                }
            }

        public override void UnLoadContent()
            {
            base.UnLoadContent();
            foreach (PostProcessComponent ppc in components)
                {
                ppc.UnLoadContent();
                }
            // Clearing drops every component, so a later LoadContent or Draw works on an empty
            // chain until components are added again.
            components.Clear();
            }

        public override void Update(GameTime gameTime)
            {
            foreach (PostProcessComponent item in components)
                {
                item.Update(gameTime);
                }
            }

        public override void Draw(GameTime gameTime)
            {
            // The variable first becomes true once the first component has been given the effect's
            // input. With no components the loop does nothing and outputRT keeps its previous
            // value.
            bool first = false;
            foreach(PostProcessComponent component in components)
                {
                if (!first)
                    {
                    component.InputTexture = inputTexture;
                    first = true;
                    }
                else
                    {
                    component.InputTexture = outputRT.GetTexture();
                    }
                component.Draw(gameTime);
                // Storing each component's output here lets the next iteration read it through
                // GetTexture.
                outputRT = component.OutputTexture;
                }
            }
        }
    }
