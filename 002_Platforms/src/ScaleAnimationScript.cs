/*
 * Shows a pulsing connection-warning icon during a Photon session. Update swings the icon's scale
 * at timeSpeed, disconnects after five seconds connected but outside a room, and maps recent ping
 * to the icon's color and pulse rate through tid, which jumps to any ping of 175 or more and then
 * decays. The ShowBadConnection setting turns the whole object on or off, at Start and whenever
 * Settings raises a change.
 */
using System;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class ScaleAnimationScript : MonoBehaviour
{
    private void Start()
    {
        // Subscribed before the connection check, so OnDestroy's unsubscribe covers both paths.
        Settings.OnSettingChanged += OnValChange;
        if (!PhotonNetwork.IsConnected)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        this.loadingEnable = true;
        OnValChange("ShowBadConnection", Settings.GetString("ShowBadConnection", "true"));
    }

    private void OnValChange(string Key, object Value)
    {
        if (Key == "ShowBadConnection")
        {
            if ((string)Value == "true")
            {
                base.gameObject.SetActive(true);
                return;
            }
            base.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        Settings.OnSettingChanged -= OnValChange;
    }

    private void Update()
    {
        if (this.icon.isActiveAndEnabled)
        {
            // loadingEnable flips direction at the bounds, so after the first rise from zero the
            // scale swings between 1 and 1.5.
            this.scale += Time.unscaledDeltaTime * this.timeSpeed * (this.loadingEnable ? 1f : -1f);
            if (this.scale > 1.5f)
            {
                this.loadingEnable = false;
            }
            else if (this.scale <= 1f)
            {
                this.loadingEnable = true;
            }
            base.transform.localScale = new Vector3(this.scale, this.scale, 0f);
        }
        // outOfRoomTime counts only while connected without a room and resets otherwise.
        if (!PhotonNetwork.InRoom && PhotonNetwork.IsConnected)
        {
            if (this.outOfRoomTime < 5f)
            {
                this.outOfRoomTime += Time.unscaledDeltaTime;
            }
            else
            {
                PhotonNetwork.Disconnect();
            }
        }
        else
        {
            this.outOfRoomTime = 0f;
        }
        if (!PhotonNetwork.IsConnected || !PhotonNetwork.InRoom)
        {
            this.icon.gameObject.SetActive(true);
            this.icon.color = Color.red;
            this.timeSpeed = (PhotonNetwork.InRoom ? 5f : 7f);
            return;
        }
        int ping = PhotonNetwork.GetPing();
        if (ping >= 175)
        {
            this.tid = ping;
        }
        else if (this.tid >= 0f)
        {
            this.tid -= Time.unscaledDeltaTime * 125f;
        }
        this.icon.gameObject.SetActive(this.tid >= 0f);
        // Bands are checked from highest down; higher tid gives a stronger color and faster pulse.
        if (this.tid >= 1000f)
        {
            Color color = Color.red;
            ColorUtility.TryParseHtmlString("#ff0000", out color);
            color.a = 0.7f;
            this.icon.color = color;
            this.timeSpeed = 4f;
            return;
        }
        if (this.tid >= 600f)
        {
            Color color2 = Color.yellow;
            ColorUtility.TryParseHtmlString("#db230b", out color2);
            color2.a = 0.7f;
            this.icon.color = color2;
            this.timeSpeed = 3.5f;
            return;
        }
        if (this.tid >= 250f)
        {
            Color color3 = Color.yellow;
            ColorUtility.TryParseHtmlString("#db990b", out color3);
            color3.a = 0.7f;
            this.icon.color = color3;
            this.timeSpeed = 2f;
            return;
        }
        if (this.tid >= 170f)
        {
            Color yellow = Color.yellow;
            yellow.a = 0.7f;
            this.icon.color = yellow;
            this.timeSpeed = 1f;
            return;
        }
        if (this.tid >= 0f)
        {
            Color white = Color.white;
            white.a = 0.7f;
            this.icon.color = white;
            this.timeSpeed = 0.75f;
        }
    }

    private float scale;

    private float outOfRoomTime;

    private bool loadingEnable;

    private float timeSpeed;

    private float tid;

    public Image icon;
}
