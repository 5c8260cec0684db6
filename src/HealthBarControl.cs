/*
 * Sets the fill of a health bar Image for the actor being listened to, and at start labels that
 * actor with a name and a random flag in nearby UI objects. Damage events only raise a flag. The
 * fill is read once in LateUpdate, so several hits in one frame cause one refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HealthBarControl : GenericListener<BaseActor>
{
    private Image healthBar;
    private bool updateNextFrame = false;

    private string[] names = {"bendeter","cuddlymittens","clasticculture","measurewombled","meadherd","gymnasticstemminck","windbagsous","errormonkey","worshipaquatic","serverbitter","printstarties","saberchile","leavewin","walnutages","cepssqualid","invinciblestitched","yoisyhome","modulocoffin","pointerclickable","marvelousflamera","parfaithelp","dressingcomis","bollardgymnastics","cyclistfasten","tripledatatype","roboticthowers","secondarybring","skegcavus","wrestlediffidence","hookedduct","doubtflirds","scholarlyshundery","descentale","yobtruscle","shamelessblazar","unawareaerobic","banguard","handballbiddy","analslapper","paedophilefoul","cortegesnail","deceivebobcat","turntboom","playfulvalence","horseheadeducation","clinkvelvet","applyhaumea","buckingoafish","bungavel","tellingdreadful"};
    

    protected override void Start()
    {
        base.Start();
        this.healthBar = this.GetComponent<Image>();
        // AI players get a random entry from names, and any other player is named after the
        // device. The next line casts the listened object to PlayerController to store the name.
        string name = this.ObjectListened is AIPlayerController ? names[Random.Range(0, names.Length)] : SystemInfo.deviceName;
        ((PlayerController)this.ObjectListened).playerName = name;
        // Only the first letter is capitalised. Find climbs two parents to reach the TextName and
        // Flag objects.
        this.transform.parent.parent.Find("TextName").GetComponent<TextMeshProUGUI>().text = char.ToUpper(name[0]) + name.Substring(1);
        this.transform.parent.parent.Find("Flag").GetComponent<Image>().sprite = GameStarter.Instance.flags[Random.Range(0, GameStarter.Instance.flags.Length)];

        this.ObjectListened.OnDamageDealt += (float f, Vector3 from) => {
            this.updateNextFrame = true; 
        };
    }

    private void LateUpdate() {
        if (updateNextFrame) {
            this.healthBar.fillAmount = this.ObjectListened.GetRemainingHealth();
            this.updateNextFrame = false;
        }
    }
}
