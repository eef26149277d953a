// Stand-in for UnityEngine.PostProcessing (v1): the behaviour's profile and its effect switches; nothing is drawn.
namespace UnityEngine.PostProcessing
{
	public abstract class PostProcessingModel
	{
		public bool enabled { get; set; }
	}

	public class AmbientOcclusionModel : PostProcessingModel { }
	public class AntialiasingModel : PostProcessingModel { }
	public class BloomModel : PostProcessingModel { }
	public class EyeAdaptationModel : PostProcessingModel { }

	public class PostProcessingProfile : ScriptableObject
	{
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public AntialiasingModel antialiasing = new AntialiasingModel();
		public BloomModel bloom = new BloomModel();
		public EyeAdaptationModel eyeAdaptation = new EyeAdaptationModel();
	}

	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}
}
