// Stand-in for XNA Framework 3.1: Game. Runs fixed 1/60 s steps paced in real time: each step
// advances the pads and the Guide, then Update, Draw and Present. Tick() initializes on its first
// call (device, components, LoadContent); Run() ticks until Exit().
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        GameServiceContainer services = new GameServiceContainer();
        GameComponentCollection components = new GameComponentCollection();
        List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        ContentManager content;
        bool isFixedTimeStep = true;

        bool started;
        bool initialized;
        bool exitRequested;
        Stopwatch clock = Stopwatch.StartNew();
        TimeSpan lastStepTime;
        TimeSpan totalGameTime;

        public Game()
        {
            Guide.ResetConsole();
            GamePad.ResetConsole();
            components.Added = ComponentAdded;
            components.Removed = ComponentRemoved;
            content = new ContentManager(services);
        }

        public GameComponentCollection Components { get { return components; } }

        public GameServiceContainer Services { get { return services; } }

        public ContentManager Content
        {
            get { return content; }
            set { content = value; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>
        /// The stand-in's game always has the focus.
        /// </summary>
        public bool IsActive { get { return true; } }

        /// <summary>
        /// Kept as set; the stand-in always runs fixed steps.
        /// </summary>
        public bool IsFixedTimeStep
        {
            get { return isFixedTimeStep; }
            set { isFixedTimeStep = value; }
        }

        public void Run()
        {
            while (!exitRequested)
                Tick();
        }

        public void Exit()
        {
            exitRequested = true;
        }

        /// <summary>
        /// The next step is timed from now, so a long load is not followed by a catch-up.
        /// </summary>
        public void ResetElapsedTime()
        {
            lastStepTime = clock.Elapsed;
        }

        public void Tick()
        {
            if (!started)
            {
                started = true;
                GraphicsDeviceManager manager = services.GetService(typeof(IGraphicsDeviceService)) as GraphicsDeviceManager;
                if (manager != null)
                    manager.CreateDevice();
                Initialize();
                initialized = true;
                lastStepTime = clock.Elapsed;
            }

            TimeSpan now = clock.Elapsed;
            TimeSpan due = lastStepTime + Step;
            if (now < due)
            {
                Thread.Sleep(due - now);
                now = clock.Elapsed;
            }
            TimeSpan elapsedRealTime = now - lastStepTime;
            lastStepTime = now;
            totalGameTime += Step;

            GamePad.AdvanceFrame();
            Guide.AdvanceFrame();

            GameTime gameTime = new GameTime(now, elapsedRealTime, totalGameTime, Step, elapsedRealTime > Step + Step);
            Update(gameTime);
            Draw(gameTime);

            GraphicsDevice device = GraphicsDevice;
            if (device != null)
                device.Present();
        }

        /// <summary>
        /// Initializes the components added so far (and any they add), then loads content.
        /// Components added later are initialized as they are added.
        /// </summary>
        protected virtual void Initialize()
        {
            while (notYetInitialized.Count != 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                component.Initialize();
            }
            initialized = true;

            if (GraphicsDevice != null)
                LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Updates the Enabled components by UpdateOrder (stable, on a copy).
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            IUpdateable[] updateables = components.OfType<IUpdateable>().OrderBy(u => u.UpdateOrder).ToArray();
            foreach (IUpdateable updateable in updateables)
            {
                if (updateable.Enabled)
                    updateable.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the Visible components by DrawOrder (stable, on a copy).
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            IDrawable[] drawables = components.OfType<IDrawable>().OrderBy(d => d.DrawOrder).ToArray();
            foreach (IDrawable drawable in drawables)
            {
                if (drawable.Visible)
                    drawable.Draw(gameTime);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the components, then unloads the content as XNA does when the device goes away.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                IGameComponent[] copy = components.ToArray();
                foreach (IGameComponent component in copy)
                {
                    IDisposable disposable = component as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }

                if (initialized)
                {
                    content.Unload();
                    UnloadContent();
                }
            }
        }

        void ComponentAdded(IGameComponent component)
        {
            if (initialized)
                component.Initialize();
            else
                notYetInitialized.Add(component);
        }

        void ComponentRemoved(IGameComponent component)
        {
            notYetInitialized.Remove(component);
        }
    }
}
