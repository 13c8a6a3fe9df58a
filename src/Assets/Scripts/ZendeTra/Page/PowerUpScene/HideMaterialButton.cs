/*
 * Closes the power-up material list when this object is clicked. Its collider is enabled only
 * while the list reports that it is shown.
 */
using UnityEngine;

/// <summary>
/// PowerUpで使用する、ButtonからのメッセージをハンドリングするClass
/// </summary>
public class HideMaterialButton : MonoBehaviour
{
    [SerializeField] private PowerUpMaterialListController _powerUpMaterialListController;

    void Start()
    {
        _powerUpMaterialListController.MaterialListShowEvent += MaterialListShow;
    }

    private void MaterialListShow(bool isShow)
    {
        GetComponent<BoxCollider>().enabled = isShow;
    }
    
    void OnClick()
    {
        if (_powerUpMaterialListController.IsShow == true)
        {
            _powerUpMaterialListController.Show(false);
        }
    }
}
