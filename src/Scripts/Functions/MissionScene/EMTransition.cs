using System.Collections;
using UnityEngine;

/// <summary>
/// ミッション画面の背景切り替え演出：マテリアルの "_Progress" を 0→1 に進め、終わったら OnTransitionComplete を送る
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class EMTransition : MonoBehaviour
{
    [SerializeField] private float m_Duration = 0.5f;

    public bool IsPlaying { get; private set; }

    public void Play()
    {
        StopAllCoroutines();
        StartCoroutine(IPlay());
    }

    private IEnumerator IPlay()
    {
        IsPlaying = true;
        Material material = GetComponent<MeshRenderer>().materials[0];
        float time = 0f;
        while (time < m_Duration)
        {
            material.SetFloat("_Progress", time / m_Duration);
            yield return null;
            time += Time.deltaTime;
        }
        material.SetFloat("_Progress", 1f);
        IsPlaying = false;
        SendMessage("OnTransitionComplete", SendMessageOptions.DontRequireReceiver);
    }
}
