using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicy : MonoBehaviour
{
    //объект с информацией
    [SerializeField] GameObject body;
    //кнопка Ознакомиться
    Button btnRead;
    //кнопка Принять
    [SerializeField] Button btnAccept;
    //кнопка Отказаться
    [SerializeField] Button btnDecline;

    // здесь укажите где находится страница политики
    [SerializeField] string urlPolicy = "http://";

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so the notice shows until Accept stores 1.
    /// </summary>
    private void Awake()
    {
        //если введено сообщение для информации о правилах
        if (body)
        {
            //показать данное сообщение, если еще не было подтверждения
            body.SetActive(PlayerPrefs.GetInt("PrivacyPolicy") == 0);
        }

        // The read button is optional and is taken from this same GameObject.
        btnRead = GetComponent<Button>();
        if (btnRead) btnRead.onClick.AddListener(Btn_ReadPolicy_Click);

        // Any button left unassigned is skipped.
        if (btnAccept) btnAccept.onClick.AddListener(() => Btn_Accept_Click(true));
        if (btnDecline) btnDecline.onClick.AddListener(() => Btn_Accept_Click(false));
    }

    /// <summary>
    /// метод клика по кнопкам принять и отказаться
    /// </summary>
    public void Btn_Accept_Click(bool value)
    {
        // Accepting saves the flag and destroys this whole GameObject, not just body. Declining
        // quits the application.
        if(value)
        {
            //сохраняйте предупреждение на телефоне, чтобы больше не открывать
            PlayerPrefs.SetInt("PrivacyPolicy", 1);
            //скрыть панель с сообщением о данном сообщении
            Destroy(this.gameObject);
        }
        else 
        {
            //закрыть игру
            Application.Quit();
        }
    }

    /// <summary>
    /// метод клика по кнопке читать
    /// </summary>
    public void Btn_ReadPolicy_Click()
    {
        //откройте страницу с правилами в браузере
        Application.OpenURL(urlPolicy);
    }
}
