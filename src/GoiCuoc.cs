/*
 * Holds the UI references and packageId for one package entry; the class has no methods, so
 * nothing here reads or sets these fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoiCuoc : MonoBehaviour
{
    public TMP_Text Title;
    public TMP_Text Price;
    public TMP_Text PriceForMonth;
    public TMP_Text GiamGia;
    public Image imgIcon;
    public Button btnGoiCuoc;
    public int packageId;
    public Image RadioUnCheck;
    public Image RadioCheck;
    public GameObject TietKiemNhat;
    public GameObject RadioButton;
    public GameObject VienXanh;
    public Sprite CheckPackage;
}
