using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the battle rests on, through the game's own classes in the launcher's battle scene.</summary>
public class RuleTests
{
    public RuleTests() => Game.StartBattle();

    private static CharacterBase Hero(int index) =>
        Object.Instantiate(Launcher.heroes.GetCharacters()[index], null).GetComponent<CharacterBase>();

    [Fact]
    public void Damage_stops_at_zero_and_experience_levels_up()
    {
        CharacterBase knight = Hero(0), goblin = Hero(3);
        for (int i = 0; i < 4; i++) knight.ExecuteAttack(goblin);
        Assert.Equal(0, goblin.CurrentHealth);
        Assert.False(goblin.IsAlive);
        Assert.Equal(80, knight.CurrentExp);

        knight.TakeDamage(30);
        knight.ExecuteAttack(goblin);
        Assert.Equal((1, 120, 120, 22, 0, 150),
            (knight.Level, knight.MaxHealth, knight.CurrentHealth, knight.BaseDamage, knight.CurrentExp, knight.NeedExp));
    }

    [Fact]
    public void Double_damage_boosts_every_third_attack()
    {
        var berserker = Hero(1);
        Assert.Equal(new[] { 20, 20, 30, 20, 20, 30 }, Enumerable.Range(0, 6).Select(_ => berserker.CalculateDamage()));
    }

    [Fact]
    public void Regeneration_after_an_attack_stops_at_max_health()
    {
        CharacterBase druid = Hero(2), goblin = Hero(3);
        druid.TakeDamage(2);
        druid.ExecuteAttack(goblin);
        Assert.Equal(80, druid.CurrentHealth);
        druid.TakeDamage(20);
        druid.ExecuteAttack(goblin);
        Assert.Equal(65, druid.CurrentHealth);
    }

    [Fact]
    public void Ability_deals_its_damage_to_the_target()
    {
        var goblin = Hero(3);
        new Ability { baseDamage = 10, multiplier = 1.5f }.Execute(Hero(0), goblin);
        Assert.Equal(55, goblin.CurrentHealth);
    }

    [Fact]
    public void Importer_reads_the_rows_after_the_header_into_categories()
    {
        var data = ScriptableObject.CreateInstance<QuestionData>();
        new GameObject("Importer").AddComponent<QuestionImporter>().Set("_database", data)
            .Set("_csvFile", new TextAsset("category;question;options;correct;difficulty\nTenses;Q1;a/b/c;2;Hard\n\nArticles;Q2;x/y;0;Easy\nTenses;Q3;d/e/f;1;Medium\n"))
            .ImportFromCSV();
        Assert.Equal(new[] { "Tenses", "Articles" }, data.categories.Select(c => c.categoryName));
        Assert.Equal(new[] { "Q1", "Q3" }, data.categories[0].questions.Select(q => q.questionText));
        var first = data.categories[0].questions[0];
        Assert.Equal(new[] { "a", "b", "c" }, first.options);
        Assert.Equal((2, DifficultyLevel.Hard), (first.correctIndex, first.difficulty));
    }

    [Fact]
    public void Factory_offers_questions_up_to_the_level_then_refills_its_pool()
    {
        var data = ScriptableObject.CreateInstance<QuestionData>();
        data.AddQuestion("Easy", new Question { questionText = "E", difficulty = DifficultyLevel.Easy });
        data.AddQuestion("Hard", new Question { questionText = "H", difficulty = DifficultyLevel.Hard });
        var holder = new GameObject("Factory");
        holder.SetActive(false);
        var factory = holder.AddComponent<QuestionFactory>().Set("_questionDatabase", data);
        holder.SetActive(true);

        Assert.Equal("E", factory.GetRandomQuestion(0).questionText);
        Assert.False(Game.Logged("Question pool reset"));
        factory.GetRandomQuestion(0);
        Assert.True(Game.Logged("Question pool reset. Total available: 2"));
    }
}
