/*
 * Holds the motion and bookkeeping state for one moving object: position, velocity, acceleration
 * and counters. The set methods fill velocity and acceleration either from components or from a
 * magnitude and an angle in degrees. Update advances the object one frame and reports whether it
 * should be removed. A modelNo of -1 marks an empty slot.
 */
using System;
using Microsoft.Xna.Framework;

namespace MassBreakers
{
    public class MBObjectData
    {
        public Vector3 pos = new Vector3();
        public float rot = 0.0f;
        public Vector3 spd = new Vector3();
        public float speed = 0.0f;
        public Vector3 acc = new Vector3();
        public float accRot = 0.0f;
        public float accel = 0.0f;
        public float degree = 0.0f;
        public double radian = 0.0;

        public int timer = 0;
        public int sequence = 0;

        /// <summary>
        /// -1 means no object is here; Update then asks for removal at once.
        /// </summary>
        public int modelNo = -1;
        public int drawNo = 0;
        public int maxLife = 0;
        public int Life = 0;
        public int maxTimer = 0;

        public MBObjectData()
        {
            timer = 0;
            sequence = 0;
            pos.X = 0.0f;
            pos.Y = 0.0f;
            pos.Z = 0.0f;
            spd.X = 0.0f;
            spd.Y = 0.0f;
            spd.Z = 0.0f;
            acc.X = 0.0f;
            acc.Y = 0.0f;
            acc.Z = 0.0f;
            rot = 0.0f;
            accRot = 0.0f;
            radian = 0.0;
            speed = 0.0f;
            accel = 0.0f;
            maxTimer = 0;
            modelNo = -1;
        }

        /// <summary>
        /// Makes the same resets as the constructor plus maxLife and Life, so the object can be
        /// reused. drawNo and degree keep their old values.
        /// </summary>
        public void Initialize()
        {
            timer = 0;
            sequence = 0;
            pos.X = 0.0f;
            pos.Y = 0.0f;
            pos.Z = 0.0f;
            spd.X = 0.0f;
            spd.Y = 0.0f;
            spd.Z = 0.0f;
            acc.X = 0.0f;
            acc.Y = 0.0f;
            acc.Z = 0.0f;
            rot = 0.0f;
            accRot = 0.0f;
            radian = 0.0;
            speed = 0.0f;
            accel = 0.0f;
            maxLife = 0;
            Life = 0;
            maxTimer = 0;
            modelNo = -1;
        }

        public void setPosition(float x, float y, float z)
        {
            pos.X = x;
            pos.Y = y;
            pos.Z = z;
        }

        public void setSpeed(float x, float y, float z)
        {
            spd.X = x;
            spd.Y = y;
            spd.Z = z;
            // Here rot is set in radians, while the two-argument overload stores degrees.
            rot = (float)Math.Atan2(y, x);
        }

        public void setAccel(float x, float y, float z)
        {
            acc.X = x;
            acc.Y = y;
            acc.Z = z;
        }

        public void setSpeed(float setSpd, float setRot)
        {
            // setRot is in degrees. Example: setSpeed(4, 90) gives spd ≈ (0, 4, 0).
            radian = MathHelper.ToRadians(setRot);
            rot = setRot;
            spd.X = setSpd * (float)Math.Cos(radian);
            spd.Y = setSpd * (float)Math.Sin(radian);
            spd.Z = 0;
            speed = 0;
        }

        public void setAccel(float setAcc, float setRot)
        {
            radian = MathHelper.ToRadians(setRot);
            accRot = setRot;
            acc.X = setAcc * (float)Math.Cos(radian);
            acc.Y = setAcc * (float)Math.Sin(radian);
            acc.Z = 0;
            accel = setAcc;
        }

        public bool Update(bool bPause)
        {
            bool eraseFlag = false;

            if (modelNo == -1)
            {
                eraseFlag = true;
            }
            else
            {

                if (!bPause)
                {
                    // Velocity takes the acceleration before the position moves, so the new
                    // velocity already applies in this frame.
                    spd += acc;
                    pos += spd;

                    // The removal bounds are the 600×600 field plus a 32-unit margin on each side:
                    // x or y below -32 or above 632.
                    if (pos.X < -32 || pos.Y < -32 || pos.X > 600 + 32 || pos.Y > 600 + 32)
                    {
                        eraseFlag = true;
                    }

                    // timer counts only unpaused frames, while sequence counts every frame.
                    timer++;
                }
                sequence++;
            }

            return eraseFlag;
        }
    }
}
