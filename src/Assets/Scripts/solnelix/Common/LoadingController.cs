/*
 * Exposes the most recently started instance through the static Instance and shows or hides the
 * big loading indicator by activating the serialized m_Big object. IsShow reports that object's
 * own active flag.
 */
using UnityEngine;

public class LoadingController : MonoBehaviour
{
    public static LoadingController Instance;

    [SerializeField]
    private Transform m_Big;

    /// <summary>
    /// Awake and Start both assign Instance and reactivate the GameObject, so the last controller
    /// to start is the one other scenes reach through LoadingController.Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    private void Start()
    {
        Instance = this;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void ShowSmallLoading()
    {
    }

    public void ShowBigLoading()
    {
        if (m_Big.gameObject == null)
        {
            return;
        }

        m_Big.gameObject.SetActive(true);
    }

    public void HideBigLoading()
    {
        m_Big.gameObject.SetActive(false);
    }

    public bool IsShow
    {
        get { return m_Big.gameObject.activeSelf; }
    }
}
