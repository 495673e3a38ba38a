// The pets' room through the host: the scene starts its pets, a touch wakes or pets one, PushEat feeds every listed pet, the background drags the camera, the start readies ads and billing.
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniDogTests
{
    static readonly string[] Pets = { "MiniDog00", "MiniDog04", "MiniDog09" };

    static string Clip(string pet) => Play.Find(pet).GetComponent<tk2dSpriteAnimator>().CurrentClip.name;
    static Vector3 Cam => Play.Find("Tk2dCameraObj").transform.position;

    static int Playing(string clip) =>
        Engine.All().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<AudioSource>())
            .Count(a => a != null && a.isPlaying && a.clip.name == clip);

    [Fact]
    public void PushEat_MakesEveryListedPetEat()
    {
        using var p = new Play("MiniDog");
        p.Do("wait 0.5", "click MiniDogScene PushEat", "wait 0.05");
        foreach (var pet in Pets)
        {
            string id = pet.Substring(7);
            Assert.Equal("s_" + id + "_bab", Clip(pet));
            Assert.Contains(Engine.All(), g => g.name == "Effect15(Clone)" && g.activeInHierarchy && g.transform.position == Play.Find(pet).transform.position);
        }
        Assert.Equal(3, Playing("sfx38"));
        p.Do("wait 0.4");
        Assert.Equal(6, Playing("sfx38"));     // each pet's second bite sound, the first still playing
        p.Do("wait 1");
        foreach (var pet in Pets)
            Assert.Equal("s_" + pet.Substring(7) + "_idle", Clip(pet));
    }

    [Fact]
    public void TouchingASleepingPet_WakesItAndPaysItsGemOnce_ThenATouchPlaysItsHeart()
    {
        using var p = new Play("MiniDog");
        p.Do("wait 0.5");
        Assert.Equal("s_04_sleep", Clip("MiniDog04"));
        p.Do("press MiniDog04", "release MiniDog04", "wait 1.5");
        Assert.Equal("s_04_idle", Clip("MiniDog04"));
        Assert.Equal("s_00_sleep", Clip("MiniDog00"));
        Assert.Equal("1", Play.Find("GemText").GetComponent<UILabel>().text);
        Assert.Equal(Play.Find("MainScene").GetComponent<MainScene>().GetLocaleText(504), Play.Find("InfoWindowNameText").GetComponent<UILabel>().text);
        p.Do("press MiniDog04", "release MiniDog04");
        Assert.Equal("s_04_heart", Clip("MiniDog04"));
        Assert.Equal("FreeGem = 1", p.Do("prefs FreeGem"));
    }

    [Fact]
    public void DraggingTheBackground_MovesTheCameraAgainstThePointer_ReleaseStopsIt()
    {
        using var p = new Play("MiniDog");
        p.Do("wait 0.5");
        Vector3 start = Cam;
        p.Do("press MiniDogBG 400 300", "drag MiniDogBG 300 250 0.3");
        Assert.Equal(start + new Vector3(100, 50, 0), Cam);
        p.Do("drag MiniDogBG 500 300 0.3");
        Assert.Equal(start + new Vector3(-100, 0, 0), Cam);

        p.Do("release MiniDogBG", "wait 0.5");
        Assert.Equal(start + new Vector3(-100, 0, 0), Cam);

        // After the release, a new drag's first move only arms it; then it goes on from where the camera was left.
        p.Do("press MiniDogBG 600 300", "drag MiniDogBG 550 300");
        Assert.Equal(start + new Vector3(-100, 0, 0), Cam);
        p.Do("drag MiniDogBG 550 300 0.2", "release MiniDogBG");
        Assert.Equal(start + new Vector3(-50, 0, 0), Cam);
    }

    [Fact]
    public void DraggingOverTheUI_LeavesTheCamera_UntilThePointerLeavesTheUI()
    {
        using var p = new Play("MiniDog");
        p.Do("wait 0.5");
        Vector3 start = Cam;
        UICamera.isOverUI = true;
        try
        {
            p.Do("press MiniDogBG 400 300", "drag MiniDogBG 300 250 0.3", "release MiniDogBG");
            Assert.Equal(start, Cam);

            // A press on the UI, dragged off it: the drag arms where the pointer leaves, and the camera goes on from there.
            p.Do("press MiniDogBG 400 300");
            UICamera.isOverUI = false;
            p.Do("drag MiniDogBG 350 300", "drag MiniDogBG 300 300 0.2", "release MiniDogBG");
        }
        finally
        {
            UICamera.isOverUI = false;
        }
        Assert.Equal(start + new Vector3(50, 0, 0), Cam);
    }

    [Fact]
    public void Start_HidesTheBannerAndStartsTheManagers()
    {
        using var p = new Play("MiniDog", () => ADManager.Instance.ShowBannerAD());
        p.Do("wait 0.1");
        Assert.False(ADManager.Instance.BannerVisible);
        Assert.True(ADManager.Instance.Initialized);
        Assert.True(SandaManager.Instance.Initialized);
    }
}
