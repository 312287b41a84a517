/*
 * Minimizes OptimzeFunction over the box MinX..MaxX with a particle swarm, returns the lowest
 * value found and leaves its point in bestGlobalPosition. Run first places numberParticles
 * particles, from ForceInit rows where given and uniformly at random otherwise. For up to
 * numberIterations passes it then moves each particle by a velocity pulled toward its own best and
 * the swarm's best, clamping velocity and position per dimension. Dim, MinX and MaxX must have
 * matching lengths before Run. Setting Stop ends the run early, and NotifyAction reports
 * initialization, each pass and each new global best.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EzBacktest
{
    class PSO
    {
        /// <summary>
        /// Shared by every instance and replaced with a fresh unseeded generator at the start of
        /// each Run.
        /// </summary>
        static Random ran;
        public int numberParticles = 10;
        public int numberIterations = 1000;
        public double[] bestGlobalPosition;
        public double bestGlobalFitness;

        public int Dim = 2;
        public double[] MinX = new double[] { -100, -100 };//position and velocity bounderies
        public double[] MaxX = new double[] { 100, 100 };
        public Func<double[], double> OptimzeFunction = ObjectiveFunction;
        /// <summary>
        /// Receives a message, the pass number (0 during initialization) and a particle index; the
        /// default does nothing.
        /// </summary>
        public Action<string, int, int> NotifyAction = DebugLog;

        public bool Stop;

        /// <summary>
        /// Row k, when present, fixes the start of particle k and needs at least Dim entries;
        /// particles beyond its rows start at random.
        /// </summary>
        public double[][] ForceInit = null;

        static void DebugLog(string str, int iteration, int particle)
        {
        }

        public double Run()
        {
            ran = new Random();
            int iteration = 0;

            bestGlobalPosition = new double[Dim];
            // Any finite fitness of the first particle replaces this, because comparisons keep the
            // smaller value.
            bestGlobalFitness = double.MaxValue;

            Particle[] particles = new Particle[numberParticles];
            double[] minVelocity = new double[Dim];
            double[] maxVelocity = new double[Dim];
            int i;

            for (i = 0; i < Dim; i++)
            {
                // The velocity limit per dimension is the largest absolute bound, and the lower
                // limit is its negative. For example, MinX 0 and MaxX 50 give a range of -50 to 50.
                maxVelocity[i] = Math.Max(Math.Abs(MaxX[i]), Math.Abs(MinX[i]));
                minVelocity[i] = -1 * maxVelocity[i];
            }
            //random initialization of each particle
            for (int k = 0; k < particles.Length; k++)
            {
                double[] initPosition = new double[Dim];
                for (int j = 0; j < initPosition.Length; j++)
                {
                    if (ForceInit != null && ForceInit.Length > k)
                        initPosition[j] = ForceInit[k][j];
                    else
                    {
                            double a = MinX[j];
                            double b = MaxX[j];
                        // Uniform draw in [a, b): with MinX -100 and MaxX 100, a draw of 0.25
                        // gives -50.
                        initPosition[j] = (b - a) * ran.NextDouble() + a;
                    }
                }
                double fitness = OptimzeFunction(initPosition);
                double[] initV = new double[Dim];
                for (int j = 0; j < initV.Length; j++)
                {
                    // Initial velocity is drawn from plus or minus the full width of the range, so
                    // the default bounds give -200 to 200, wider than the clamp applied in each
                    // pass.
                    double a = -1 * Math.Abs(MaxX[j] - MinX[j]);
                    double b = Math.Abs(MaxX[j] - MinX[j]);
                    initV[j] = (b - a) * ran.NextDouble() + a;
                }
                // The starting position and fitness also serve as the particle's first personal
                // best.
                particles[k] = new Particle(initPosition, fitness, initV, initPosition, fitness);
                if (particles[k].fitness < bestGlobalFitness)
                {
                    bestGlobalFitness = particles[k].fitness;
                    particles[k].position.CopyTo(bestGlobalPosition, 0);
                }
                NotifyAction("Init", 0, k);
            }// each particle

            //iteration to update particles
            double w = 0.729;
            double c1 = 1.49445;
            double c2 = 1.49445;
            while (iteration < numberIterations)
            {
                // A stop set during a pass ends the particle loop there, and this check then ends
                // the run; the pass already counted stays counted.
                if (Stop) break;

                iteration++;
                double r1, r2;
                double[] xCurrentVelocity = new double[Dim];
                double[] xCurrentPosition = new double[Dim];

                NotifyAction("Next iteration", iteration, 0);
                {
                    double fitnessCurrent;
                    for (int k = 0; k < particles.Length; k++)
                    {
                        if (Stop) break;
                        Particle p = particles[k];
                        //update velocity
                        for (int j = 0; j < p.velocity.Length; j++)
                        {
                            // Fresh random factors for each dimension, so the pulls toward the
                            // personal and global best vary per coordinate.
                            r1 = ran.NextDouble();
                            r2 = ran.NextDouble();
                            xCurrentVelocity[j] = w * p.velocity[j] + c1 * r1 * (p.bestPosition[j] - p.position[j]) + c2 * r2 * (bestGlobalPosition[j] - p.position[j]);
                            // With default bounds a raw velocity of 130 is clamped to 100.
                            if (xCurrentVelocity[j] < minVelocity[j])
                                xCurrentVelocity[j] = minVelocity[j];
                            else if (xCurrentVelocity[j] > maxVelocity[j])
                                xCurrentVelocity[j] = maxVelocity[j];
                        }
                        xCurrentVelocity.CopyTo(p.velocity, 0);
                        //update position
                        for (int j = 0; j < p.position.Length; j++)
                        {
                            // Example: a position of 90 moved by a velocity of 30 gives 120,
                            // stored as 100.
                            xCurrentPosition[j] = p.position[j] + xCurrentVelocity[j];
                            if (xCurrentPosition[j] < MinX[j])
                                xCurrentPosition[j] = MinX[j];
                            else if (xCurrentPosition[j] > MaxX[j])
                                xCurrentPosition[j] = MaxX[j];
                        }
                        xCurrentPosition.CopyTo(p.position, 0);
                        //update fitness
                        fitnessCurrent = OptimzeFunction(xCurrentPosition);
                        p.fitness = fitnessCurrent;
                        //checking each particle, update local best and global best
                        if (fitnessCurrent < p.bestFitness)//update local best
                        {
                            xCurrentPosition.CopyTo(p.bestPosition, 0);
                            p.bestFitness = fitnessCurrent;
                        }
                        // The global best changes at once, so particles later in the same pass
                        // already steer toward it.
                        if (fitnessCurrent < bestGlobalFitness)//update global best
                        {
                            xCurrentPosition.CopyTo(bestGlobalPosition, 0);
                            bestGlobalFitness = fitnessCurrent;
                            NotifyAction("New best fitness", iteration, k);
                        }
                    }// each particle
                }
            }//iteration

            return bestGlobalFitness;
        }

        //fitness Function
        private static double ObjectiveFunction(double[] x)
        {
            // Reads only x[0] and x[1], so it needs Dim of at least 2; its minimum is 3 at the
            // origin.
            return 3 + x[0] * x[0] + x[1] * x[1];
        }
    }
}
