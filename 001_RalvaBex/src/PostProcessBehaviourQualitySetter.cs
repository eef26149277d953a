/*
 * Switches antialiasing, bloom, eye adaptation and ambient occlusion on the post-processing
 * profile on or off from the quality configuration. The component is cached in Awake; Start
 * subscribes the handler and applies it once if the manager exists, and OnDestroy removes it.
 * Without a PostProcessingBehaviour the handler does nothing.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PostProcessBehaviourQualitySetter : MonoBehaviour
{
    private PostProcessingBehaviour postProcessingBehaviour;

    private void Awake()
    {
        postProcessingBehaviour = GetComponent<PostProcessingBehaviour>();
    }

    private void Start()
    {
        QualityManager.OnApplyPostProcessingQuality += ApplyPostProcessingQuality;

        if(SingleSceneSingleton<QualityManager>.Exists) ApplyPostProcessingQuality(SingleSceneSingleton<QualityManager>.Instance.GetConfiguration());
    }

    private void OnDestroy()
    {
        QualityManager.OnApplyPostProcessingQuality -= ApplyPostProcessingQuality;
    }

    private void ApplyPostProcessingQuality(QualityConfiguration configuration)
    {
        if (postProcessingBehaviour == null) return;

        postProcessingBehaviour.profile.antialiasing.enabled = configuration.txaa;
        postProcessingBehaviour.profile.bloom.enabled = configuration.bloom;
        postProcessingBehaviour.profile.eyeAdaptation.enabled = configuration.eyeAdaptation;
        postProcessingBehaviour.profile.ambientOcclusion.enabled = configuration.ambientOcclusion;
    }
}
