namespace GameStateManagement
{
    /// <summary>
    /// This enum tells the InstancedModel class which instancing technique
    /// we want to use. This is only relevant if the model actually contains
    /// instance information, only the DefaultTechnique is used if not.
    /// </summary>
    public enum InstancingTechnique
    {
        /// <summary>
        /// This technique uses the vFetch instruction, and is only supported
        /// on the Xbox360. This technique can be used for static buildings
        /// up to 32767 instances.
        /// </summary>
        VFetchInstancing,

        /// <summary>
        /// Use this technique is you model isn't using instancing. This is
        /// not recommended for static building but will work fine on the Xbox
        /// for for example characters with bone indices and weights. Usually
        /// the first instancing technique is the better choice as it supports
        /// 32767 instances compared to 50 in this technique.
        /// </summary>
        NoInstancing,

        /// <summary>
        /// This technique draws all instances without state batching.
        /// 
        /// This approach might work on lower powered machines without support for
        /// vFetch instructions (xBox or newer Intel CPUs with hyper threshold)
        /// It requires more processing power on the CPU to setup the shader constants,
        /// but by doing so the GPU can focus on processing larges batches with
        /// better utilization.
        /// </summary>
        NoInstancingOrStateBatching
    }
}
