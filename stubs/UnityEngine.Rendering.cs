// Stand-in for the engine's rendering namespace, which ChunkGenerator only imports.
namespace UnityEngine.Rendering { }
