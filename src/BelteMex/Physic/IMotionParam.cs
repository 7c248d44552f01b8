/*
 * Advances a body's position and velocity over one time step in which acceleration depends on
 * position, in 1D double, 1D float, 2D and 3D forms. Each class keeps acceleration, velocity and
 * position in fields behind plain properties. MotionSimulation reads the start values and refines
 * an estimate of the end state by calling the caller's acceleration function again on each pass.
 * Only after the last pass does it write all three fields back. The four classes run the same
 * scheme; the float and vector ones cast the step length to float.
 */
using UnityEngine;
using System;

namespace BelteMex.Physic
{
    /// <summary>
    /// State of a body moving under an acceleration: MotionSimulation advances Position and
    /// Velocity by one step of length t.
    /// </summary>
    public interface IMotionParam<T>
    {
        T Acceleration { get; set; }
        T Velocity { get; set; }
        T Position { get; set; }
        void MotionSimulation(double t, int iterationCount, Func<T, T> AccelerationFunction);
    }

    /// <summary>
    /// Double-precision one-dimensional variant; its arithmetic stays in double throughout.
    /// </summary>
    public class MotionParam1D_Double : IMotionParam<double>
    {
        private double acceleration = 0;
        private double velocity = 0;
        private double position = 0;
        public MotionParam1D_Double() { }
        /// <summary>
        /// Arguments come in the order acceleration, velocity, position.
        /// </summary>
        public MotionParam1D_Double(double a, double v, double x)
        {
            position = x;
            acceleration = a;
            velocity = v;
        }

        public double Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        public double Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public double Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Each pass evaluates acceleration at the midpoint between the start position and the
        /// current end estimate. It then integrates velocity with that acceleration, and position
        /// with the average of start and end velocity. Example with AccelerationFunction p =&gt;
        /// -p, x=1, v=0, t=0.1: pass one gives a=-1, v=-0.1, x=0.995; pass two gives a=-0.9975,
        /// v=-0.09975, x=0.9950125.
        /// </summary>
        public void MotionSimulation(double t, int iterationCount, Func<double, double> AccelerationFunction)
        {
            double a = 0;
            double v = velocity;
            double x = position;
            // Every pass starts again from the stored velocity and position, so only x carries
            // from one pass to the next. A constant acceleration makes the first pass exact: a=2,
            // v=1, t=1 gives v=3 and x=position+2.
            for (int i = 0; i < iterationCount; i++)
            {
                a = AccelerationFunction(0.5* (x + position));
                v = velocity + a * t;
                x = position + 0.5 * (v + velocity) * t;
            }
            // With iterationCount 0 or less the loop does not run, so velocity and position stay
            // as they were and acceleration is overwritten with 0.
            acceleration = a;
            velocity = v;
            position = x;
        }
    }
    public class MotionParam1D : IMotionParam<float>
    {
        private float acceleration = 0;
        private float velocity = 0;
        private float position = 0;
        public MotionParam1D() { }
        public MotionParam1D(float a, float v, float x)
        {
            position = x;
            acceleration = a;
            velocity = v;
        }

        public float Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        public float Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public float Position
        {
            get { return position; }
            set { position = value; }
        }

        public void MotionSimulation(double _t, int iterationCount, Func<float, float> AccelerationFunction)
        {
            // The step is narrowed to float before use, so precision is that of float even though
            // the interface passes a double.
            float t = (float)_t;
            float a = 0;
            float v = velocity;
            float x = position;
            for (int i = 0; i < iterationCount; i++)
            {
                a = AccelerationFunction(0.5f * (x + position));
                v = velocity + a * t;
                x = position + 0.5f * (v + velocity) * t;
            }
            acceleration = a;
            velocity = v;
            position = x;
        }
    }

    public class MotionParam2D : IMotionParam<Vector2>
    {
        private Vector2 acceleration = new Vector2();
        private Vector2 velocity = new Vector2();
        private Vector2 position = new Vector2();
        public MotionParam2D() { }
        public MotionParam2D(Vector2 a, Vector2 v, Vector2 x)
        {
            position = x;
            acceleration = a;
            velocity = v;
        }

        public Vector2 Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public void MotionSimulation(double _t, int iterationCount, Func<Vector2, Vector2> AccelerationFunction)
        {
            float t = (float)_t;
			// Starts at the zero vector, which is what Acceleration becomes when no pass runs.
			Vector2 a = new Vector2();
			Vector2 v = velocity;
			Vector2 x = position;
            for (int i = 0; i < iterationCount; i++)
            {
				a = AccelerationFunction(0.5f * (x + position));
                v = velocity + a * t;
                x = position + 0.5f * (v + velocity) * t;
            }
            acceleration = a;
            velocity = v;
            position = x;
        }
    }
    public class MotionParam3D : IMotionParam<Vector3>
    {
        private Vector3 acceleration = new Vector3();
        private Vector3 velocity = new Vector3();
        private Vector3 position = new Vector3();
        public MotionParam3D() { }
        public MotionParam3D(Vector3 a, Vector3 v, Vector3 x)
        {
            position = x;
            acceleration = a;
            velocity = v;
        }

        public Vector3 Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        public Vector3 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public void MotionSimulation(double _t, int iterationCount, Func<Vector3, Vector3> AccelerationFunction)
        {
            float t = (float)_t;
			Vector3 a = new Vector3();
            Vector3 v = velocity;
			Vector3 x = position;
            for (int i = 0; i < iterationCount; i++)
            {
				a = AccelerationFunction(0.5f * (x + position));
                v = velocity + a * t;
                x = position + 0.5f * (v + velocity) * t;
            }
            acceleration = a;
            velocity = v;
            position = x;
        }
    }
}
