/*
 * Exposes the serialized container object read-only through Container.
 */
using UnityEngine;
using Solnelix.Models;

public class FooterCellController : MonoBehaviour
{

    [SerializeField]
    GameObject _container;
    [HideInInspector]
    public GameObject Container { get { return _container; } }

}
