using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MSoundManager : MonoBehaviour
{
    //звук кнопки вниз
    public AudioClip s_Button_Down;
    //звук кнопки вверх
    public AudioClip s_Button_Up;

    //аудиоисточник
    AudioSource aSource;

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive buttons and prefab assets. The empty scene name
    /// check keeps only scene objects, and buttons created after this Awake get no sounds.
    /// </summary>
    private void Awake()
    {
        //добавим аудиоисточник
        aSource = gameObject.AddComponent<AudioSource>();

        //выберем все кнопки
        Button[] bt = Resources.FindObjectsOfTypeAll<Button>();

        //на клик будем прикреплять новый тригер
        EventTrigger.TriggerEvent eventTriggerEvent = new EventTrigger.TriggerEvent();

        //и проигрывать при нажатии музыку
        eventTriggerEvent.AddListener((data) =>
        {
            // Marks the pointer event as used.
            data.Use();
            aSource.PlayOneShot(s_Button_Down);
        });

        //просмотрим все добытые кнопки
        foreach (Button but in bt)
        {
            //отберите только кнопки с открытых сцен
            if (string.IsNullOrEmpty(but.gameObject.scene.name)) continue;

            //нажатие вниз
            if (s_Button_Down)
            {
                // A single TriggerEvent instance is shared by every button's PointerDown entry.
                EventTrigger ev = but.gameObject.AddComponent<EventTrigger>();
                ev.triggers.Add(new EventTrigger.Entry() { callback = eventTriggerEvent, eventID = EventTriggerType.PointerDown });
            }

            //нажатие вверх
            if (s_Button_Up) but.onClick.AddListener(() =>
            {
                // The up sound is hooked to onClick, so it plays only when a click completes on
                // the button.
                aSource.PlayOneShot(s_Button_Up);
            });
        }
    }
}
