namespace EzBacktest
{
    /// <summary>
    /// One particle of the PSO swarm. The constructor copies the arrays it is given, since PSO
    /// passes one array as both position and best position.
    /// </summary>
    class Particle
    {
        public double[] position;
        public double fitness;
        public double[] velocity;
        public double[] bestPosition;
        public double bestFitness;

        public Particle(double[] position, double fitness, double[] velocity, double[] bestPosition, double bestFitness)
        {
            this.position = (double[])position.Clone();
            this.fitness = fitness;
            this.velocity = (double[])velocity.Clone();
            this.bestPosition = (double[])bestPosition.Clone();
            this.bestFitness = bestFitness;
        }
    }
}
