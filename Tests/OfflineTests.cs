using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>What the game does without a server, each part played through the launcher's scenes.</summary>
public class OfflineTests
{
    [Fact]
    public void Play_opens_the_battle_and_exit_returns_to_the_menu()
    {
        StartBattle();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Do("click Exit");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Find("Play"));
        Assert.Null(Find("Question"));
    }

    [Fact]
    public void A_chosen_hero_is_saved_listed_first_and_fights()
    {
        Start();
        Do("click ChooseHero");
        Assert.Equal(new[] { "Knight", "Berserker", "Druid", "Goblin" }, Enumerable.Range(1, 4).Select(i => Text($"HeroName#{i}")));
        Assert.Null(Find("Selected"));

        Do("click Select#3");
        Assert.Equal(2, PlayerPrefs.GetInt("Selected_Character"));
        Assert.Equal(new[] { "Druid", "Knight", "Berserker", "Goblin" }, Enumerable.Range(1, 4).Select(i => Text($"HeroName#{i}")));
        Assert.Same(Find("HeroName").transform.parent, Find("Selected").transform.parent);

        Do("click Play");
        Until(() => Find("Question") != null);
        Assert.Equal("Druid", Fighter("PlayerSlot").CharacterName);
    }

    [Fact]
    public void Volume_and_quality_are_set_saved_and_restored()
    {
        var prefs = Start();
        Do("slide Volume 50");
        Do("select Quality 1");
        Assert.True(Launcher.mixer.GetFloat("volume", out var volume) && volume == -40);
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        QualitySettings.SetQualityLevel(2, false);
        Start(prefs);
        Engine.Step();
        Assert.Equal(50, Find("Volume").GetComponent<Slider>().value);
        Assert.True(Launcher.mixer.GetFloat("volume", out volume) && volume == -40);
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        Do("select Quality 0");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void A_right_answer_strikes_a_wrong_one_is_punished_and_a_killed_enemy_is_replaced()
    {
        StartBattle();
        CharacterBase player = Fighter("PlayerSlot"), enemy = Fighter("EnemySlot");
        int enemyHealth = enemy.CurrentHealth;

        Do("click Answer" + (int.Parse(Row()[3]) + 1));
        Assert.Equal(enemyHealth - 20, enemy.CurrentHealth);
        Assert.Equal($"{enemy.CurrentHealth}/{enemy.MaxHealth}", Text("EnemyHealth"));
        Assert.Equal("-20", Text("DamageText(Clone)"));
        Assert.StartsWith("Knight attacked", Text("Notification(Clone)"));
        var rising = Find("DamageText(Clone)").transform;
        float startHeight = rising.position.y;
        Until(() => Find("Question") != null);
        Assert.True(rising.position.y > startHeight);
        Assert.Null(Find("DamageText(Clone)"));
        Assert.Equal(20, Find("Experience").GetComponent<Slider>().value);
        Assert.Equal(100, player.CurrentHealth);

        Answer(false);
        Assert.Equal($"{player.CurrentHealth}/100", Text("PlayerHealth"));
        Assert.True(player.CurrentHealth < 100);

        while (enemy) Answer(true);
        var next = Fighter("EnemySlot");
        Assert.Equal(next.MaxHealth, next.CurrentHealth);
        Assert.NotNull(Find("Question"));
    }

    [Fact]
    public void Game_over_counts_the_score_up_and_saves_a_new_best_while_logged_out()
    {
        StartBattle();
        Answer(true);
        while (Find("GameOver") == null) Answer(false);
        Assert.InRange(int.Parse(Text("Score")), 0, 19);
        Engine.Wait(2f);
        Assert.Equal(("20", "20"), (Text("Score"), Text("MaxScore")));
        Assert.NotNull(Find("NewBest"));
        Assert.Equal(20, PlayerPrefs.GetInt("MaxScore"));
        Assert.True(Logged("User not authenticated. Please log in first."));

        Do("click Restart");
        Until(() => Find("Question") != null);
        Assert.Null(Find("GameOver"));
        Assert.Equal("100/100", Text("PlayerHealth"));
    }

    [Fact]
    public void The_battle_asks_the_shipped_questions_at_the_heros_level()
    {
        StartBattle();
        Assert.Equal("Easy", Row()[4]);
        Assert.Equal(Row()[2].Split('/'), Enumerable.Range(1, 3).Select(i => Text($"Answer{i}")));
    }

    [Fact]
    public void A_two_choice_question_is_asked_on_two_buttons_and_answered()
    {
        Start();
        Launcher.questions.categories.Clear();
        Launcher.questions.AddQuestion("Articles", new Question { questionText = "Two", options = new[] { "a", "an" }, correctIndex = 1 });
        Do("click Play");
        Until(() => Find("Question") != null);
        Assert.Equal(("a", "an"), (Text("Answer1"), Text("Answer2")));
        Assert.Null(Find("Answer3"));
        var enemy = Fighter("EnemySlot");
        Do("click Answer2");
        Assert.Equal(enemy.MaxHealth - 20, enemy.CurrentHealth);
    }

    [Fact]
    public void The_debug_log_shows_every_line_with_errors_in_red_and_its_button_toggles_it()
    {
        Start();
        Debug.Log("plain line");
        Debug.LogError("broken line");
        Do("click DebugButton");
        Assert.Contains("plain line\n<color=red>broken line</color>\n", Text("Log"));
        Do("click DebugButton");
        Assert.Null(Find("Log"));
    }

    [Fact]
    public void The_camera_widens_for_a_narrower_screen()
    {
        Screen.SetResolution(1024, 768, true);
        StartBattle();
        Screen.SetResolution(1920, 1080, true);
        Assert.Equal(5f * (16f / 9f) / (4f / 3f), Find("Camera").GetComponent<Camera>().orthographicSize, 3);
    }
}
