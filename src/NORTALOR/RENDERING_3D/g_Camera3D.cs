/*
 * Runs a single 3D camera for the XNA/MonoGame game: it builds the view and projection matrices
 * and flies the camera from keyboard, thumbstick and trigger input. Startup must run first because
 * it stores the GraphicsDeviceManager and Game that ProcessCameraInput reads each frame. Each
 * Update reads input for the current CameraMode, changes Position and Rotation, then rebuilds
 * ViewMatrix and ProjectionMatrix through UpdateTransform. In chase mode the view looks from
 * Position at ChasePosition instead of along the rotation.
 */
using NORTALOR.CONTROLLERS;
using NORTALOR.CONTENT;
using NORTALOR.RENDERING_2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Xml.Serialization;

namespace NORTALOR.RENDERING_3D
{
    public class g_Camera3D
    {
        /// <summary>
        /// The sole instance, since the constructor is private; all callers reach the camera
        /// through GET.
        /// </summary>
        public static readonly g_Camera3D GET = new g_Camera3D();

        /// <summary>
        /// A private constructor
        /// </summary>
        private g_Camera3D()
        {
        }

        public Game MainGameInstance;
        public GraphicsDeviceManager Graphics;
        public CameraMode Mode;
        public Model skybox;
        public Vector3 Up = Vector3.Up;
        /// <summary>
        /// AspectRatio and the near and far distances feed CreatePerspectiveFieldOfView on every
        /// UpdateTransform, so changes take effect on the next update.
        /// </summary>
        public float AspectRatio = 16.0f/9.0f;
        public float NearPlaneDistance = 2.0f;
        public float FarPlaneDistance = 1000.0f;
        public Vector3 ChasePosition;
        public Quaternion ChaseDirection;
        public Vector3 DesiredPosition;

        bool FirstMouseSample = true;


        public Vector3 Position = Vector3.Zero;
        /// <summary>
        /// Euler angles in radians, used as X = yaw, Y = pitch and Z = roll by both UpdateTransform
        /// and ProcessCameraInput.
        /// </summary>
        public Vector3 Rotation = Vector3.Zero;
        public Matrix ViewMatrix = Matrix.Identity;
        public Matrix ProjectionMatrix = Matrix.Identity;
        public Matrix SkyboxWorldMatrix = Matrix.Identity;

        /// <summary>
        /// Stores the graphics and game handles, takes the starting mode from g_Constants, builds
        /// the first matrices, then loads the skybox model.
        /// </summary>
        public void Startup(GraphicsDeviceManager in_Graphics, Game in_Game)
        {
            Graphics = in_Graphics;
            MainGameInstance = in_Game;

            Mode = g_Constants.GET.InitialCameraMode;

            Reset();

            UpdateTransform();

            skybox = g_ContentLoader.GeneralContent.Load<Model>("Models/skybox/skybox");
            // XNA multiplies row vectors, so the skybox is moved 5 units down -Z first, then
            // rotated -90° about X, then -153° about Y.
            SkyboxWorldMatrix = Matrix.CreateTranslation(new Vector3(0.0f, 0.0f, -5.0f)) *
                                Matrix.CreateRotationX(MathHelper.ToRadians(-90.0f)) *
                                Matrix.CreateRotationY(MathHelper.ToRadians(-153.0f));
        }
        /// <summary>
        /// The identity projection set here only lasts until the next UpdateTransform rebuilds it.
        /// </summary>
        public void Reset()
        {
            FirstMouseSample = true;

            ProjectionMatrix = Matrix.Identity;
        }

        public void Update(GameTime in_GameTime)
        {
            ProcessCameraInput(in_GameTime);
        }
        /// <summary>
        /// Outside chase mode, the camera looks along local +Z (Vector3.Backward) turned by the
        /// yaw-pitch-roll matrix. The up vector is always world Up, so roll does not tilt the view.
        /// </summary>
        void UpdateTransform()
        {
            Matrix rotationMatrix = Matrix.CreateFromYawPitchRoll(Rotation.X, Rotation.Y, Rotation.Z);
            Vector3 lookAt;
            if(Mode == CameraMode.ChaseCameraNoClip)
            {
                lookAt = ChasePosition;
                ViewMatrix = Matrix.CreateLookAt(Position, lookAt, Vector3.Up);
            }
            else
            {
                lookAt = Position + Vector3.Transform(Vector3.Backward, rotationMatrix);
                ViewMatrix = Matrix.CreateLookAt(Position, lookAt, Vector3.Up);
            }
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(g_Constants.GET.CameraFOV), AspectRatio, NearPlaneDistance, FarPlaneDistance);
        }
        public void UpdateChaseTarget(Vector3 in_TargetPosition, Quaternion in_TargetDirection)
        {
        }
        /// <summary>
        /// Movement is scaled by elapsed seconds. For example, with a MoveScale constant of 10 at
        /// 1/60 s, W moves 2 * 0.167 = 0.33 units per update, or 0.67 with Shift.
        /// </summary>
        public void ProcessCameraInput(GameTime in_GameTime)
        {
            float ElapsedSeconds = (float)in_GameTime.ElapsedGameTime.TotalSeconds;
            float RotationScale = g_Constants.GET.RotateScale * ElapsedSeconds;
            float MoveScale = ElapsedSeconds * g_Constants.GET.MoveScale;

            int centerX = Graphics.GraphicsDevice.Viewport.Width / 2;
            int centerY = Graphics.GraphicsDevice.Viewport.Height / 2;

            switch(Mode)
            {
                case CameraMode.FlyCameraNoClip:
                    Rotation = Rotation + new Vector3(g_Controller.GET.RightThumbStickReverseX(RotationScale).X, g_Controller.GET.RightThumbStickReverseY(RotationScale).Y, 0);
                    // Recentres the system cursor on the viewport every update in this mode.
                    Mouse.SetPosition(centerX, centerY);

                    //Lock the camera to 90 degrees, up and down.
                    if (Rotation.Y > (MathHelper.PiOver2 - 0.01f))
                    {
                        // Stopping 0.01 rad short of a quarter turn keeps the look direction from
                        // becoming parallel to Vector3.Up, from which CreateLookAt cannot build a
                        // view.
                        Rotation.Y = (MathHelper.PiOver2 - 0.01f);
                    }
                    else if (Rotation.Y < -(MathHelper.PiOver2 - 0.01f))
                    {
                        Rotation.Y = -(MathHelper.PiOver2 - 0.01f);
                    }
                    
                    Quaternion CameraOrientation = Quaternion.CreateFromYawPitchRoll(Rotation.X, Rotation.Y, Rotation.Z);

                    if (g_Controller.GET.IsKeyHeld(Keys.LeftShift) || g_Controller.GET.IsKeyHeld(Keys.RightShift))
                    {
                        MoveScale = MoveScale * 2;
                    }

                    Vector3 Translation = Vector3.Zero;

                    if(g_Controller.GET.IsKeyHeld(Keys.W) || g_Controller.GET.IsKeyHeld(Keys.Up))
                    {
                        // +Z is forward, because UpdateTransform looks along local +Z. With Y up,
                        // that makes local -X the right-hand side, so A adds +X and D adds -X.
                        Translation.Z += 2 * MoveScale;
                    }
                    if(g_Controller.GET.IsKeyHeld(Keys.S) || g_Controller.GET.IsKeyHeld(Keys.Down))
                    {
                        Translation.Z -= 2 * MoveScale;
                    }
                    if(g_Controller.GET.IsKeyHeld(Keys.A) || g_Controller.GET.IsKeyHeld(Keys.Left))
                    {
                        Translation.X += 2 * MoveScale;
                    }
                    if(g_Controller.GET.IsKeyHeld(Keys.D) || g_Controller.GET.IsKeyHeld(Keys.Right))
                    {
                        Translation.X -= 2 * MoveScale;
                    }

                    // Stick input adds to the keys, and the right trigger minus the left trigger
                    // moves the camera along local Y.
                    Translation += new Vector3(
                        g_Controller.GET.LeftThumbStickReverseX(MoveScale).X,
                        MoveScale * (g_Controller.RTS() - g_Controller.LTS()),
                        g_Controller.GET.LeftThumbStick(MoveScale).Y);

                    // The offset is in camera space and is rotated by the full orientation, so
                    // pitching the camera makes forward movement climb or dive.
                    Position += Vector3.Transform(Translation, CameraOrientation);

                    // The mouse pointer is visible only while the controlling player's gamepad is
                    // connected.
                    MainGameInstance.IsMouseVisible = GamePad.GetState(g_Player.GET.ControllingPlayer).IsConnected;
                    break;

                // Selecting FlyCamera or DestinationCamera makes every Update throw.
                case CameraMode.FlyCamera:
                    throw new Exception("Incomplete Camera Type");

                case CameraMode.DestinationCamera:
                    throw new Exception("Incomplete Camera Type");
            }
            // Runs for every mode that does not throw, including ChaseCameraNoClip, which has no
            // input case and only has its view rebuilt toward ChasePosition.
            UpdateTransform();	
        }
    }

    /// <summary>
    /// How g_Camera3D moves: flown by the sticks (with or without clipping), towards a
    /// destination, or chasing a target.
    /// </summary>
    public enum CameraMode
    {
        FlyCameraNoClip,
        FlyCamera,
        DestinationCamera,
        ChaseCameraNoClip
    }
}
