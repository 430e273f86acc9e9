using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    [Fact]
    public void FadeEndsWithItsTagAfterItsTimeAlsoWhilePaused()
    {
        Image img = null;
        Play.Load(() =>
        {
            img = Play.Add<Image>("fader");
            img.color = new Color(0, 0, 0, 0);
            Play.Add<e_fadeManagerViewModel>().img = img;
        });
        string ended = null;
        Messenger.AddListener<string>(Message.OnEndFadeToOpaque, (tag) => ended = tag);
        Time.timeScale = 0f;

        Messenger.Broadcast(Message.OnStartFadeToOpaque, 0.5f, "backToMenuFade");
        EngineHost.Run(0.4f);
        Assert.Null(ended);
        Assert.InRange(img.color.a, 0.7f, 0.9f);
        EngineHost.Run(0.2f);
        Assert.Equal("backToMenuFade", ended);
        Assert.Equal(1f, img.color.a);
    }

    [Fact]
    public void DeviceIdIsShownOnAndroidOnly()
    {
        foreach (RuntimePlatform platform in new[] { RuntimePlatform.Android, RuntimePlatform.LinuxPlayer })
        {
            Text text = null;
            Play.Load(() =>
            {
                text = Play.Add<Text>("id");
                Play.Add<e_deviceIdTest>().text = text;
            });
            Application.platform = platform;
            EngineHost.Frame();
            Assert.Equal(platform == RuntimePlatform.Android ? SystemInfo.deviceUniqueIdentifier : "", text.text);
        }
        Assert.NotEqual("", SystemInfo.deviceUniqueIdentifier);
    }

    [Fact]
    public void GameFillsItsGeneratorsPoolForCreateAndDestroy()
    {
        Generator gen = null;
        GameObject wall = null;
        Play.Load(() =>
        {
            wall = new GameObject("wall");
            wall.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(0.32f, 0.32f, 0)) };
            gen = Play.Add<Generator>("walls");
            gen.transform.position = new Vector3(-10, 0, 0);
            gen.objectToCopy = wall;
            gen.innitialSize = 2;
            Game game = Play.Add<Game>();
            game.viewModelsToInitialize = new ExtendedMonoBehavior[] { gen };
        });
        EngineHost.Frame();

        GameObject a = gen.Create(1f, 2f);
        GameObject b = gen.Create(0f, 0f, 1.28f, 0f, false);
        Assert.Null(gen.Create(3f, 3f));
        Assert.NotSame(wall, a);
        Assert.Equal("(1.00, 2.00, 0.00)", a.transform.position.ToString());
        Assert.Equal("(0.64, 0.00, 0.00)", b.transform.position.ToString());
        Assert.Equal(4f, b.transform.localScale.x, 3);

        gen.Destroy(b);
        Assert.Equal(1f, b.transform.localScale.x);
        Assert.Same(b, gen.Create(5f, 5f));
    }
}
