/*
 * Runs a turn-based battle between the player's and the enemy's selected characters. BattleLoop
 * alternates turns, starting with the player answering a question chosen by the player's level. A
 * correct answer hits the enemy and sets the enemy's Damaged flag, which makes the next enemy turn
 * skip its attack. A wrong answer lets the enemy strike, and health bars are refreshed after each
 * hit. When one side dies, SetState raises OnBattleStateChanged and plays the loser's death:
 * victory spawns a new enemy and restarts the loop, and defeat shows game over.
 */
using System.Collections;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    [SerializeField] private CharacterManager _player;
    [SerializeField] private CharacterManager _enemy;
    [SerializeField] private CharacterSpawner characterSpawner;
    [SerializeField] private PlayerGameover gameover;
    [SerializeField] private QuestionFactory _questionFactory;

    private BattleState _currentState;
    private void Start()
    {
        // This runs before the first health-bar update and the loop, which both read
        // SelectedCharacter on each manager.
        characterSpawner.StartBattle();

        UIManager.Instance.UpdateHealthBars(
            _player.SelectedCharacter.CurrentHealth,
            _player.SelectedCharacter.MaxHealth,
            _enemy.SelectedCharacter.CurrentHealth, 
            _enemy.SelectedCharacter.MaxHealth
        );

        StartCoroutine(BattleLoop());
    }
    private IEnumerator BattleLoop()
    {
        while (_player.SelectedCharacter.IsAlive && _enemy.SelectedCharacter.IsAlive)
        {
            yield return HandlePlayerTurn();
            // Skips the enemy's turn when the player's hit killed it, so a dead enemy never
            // attacks.
            if (!_enemy.SelectedCharacter.IsAlive) break;
            yield return HandleEnemyTurn();
        }

        SetState(_player.SelectedCharacter.IsAlive ? BattleState.Victory : BattleState.Defeat);
        Debug.Log("Battle Ended!");
    }

    private IEnumerator HandlePlayerTurn()
    {
        SetState(BattleState.PlayerTurn);

        Question question = _questionFactory.GetRandomQuestion(_player.SelectedCharacter.Level);
        yield return UIManager.Instance.ShowQuestion(question);

        if (UIManager.Instance.LastAnswerCorrect)
        {
            _player.SelectedCharacter.ExecuteAttack(_enemy.SelectedCharacter);
            // Trace: a correct answer hits the enemy and sets the flag, and the following enemy
            // turn clears the flag instead of attacking. A wrong answer leaves the flag false, so
            // the enemy attacks.
            _enemy.Damaged = true;

            UIManager.Instance.UpdateHealthBars(
                _player.SelectedCharacter.CurrentHealth, 
                _player.SelectedCharacter.MaxHealth,
                _enemy.SelectedCharacter.CurrentHealth, 
                _enemy.SelectedCharacter.MaxHealth
            );

            yield return _enemy.SelectedCharacter.PlayDamageAnimation();
        }
    }

    private IEnumerator HandleEnemyTurn()
    {
        SetState(BattleState.EnemyTurn);
        // Together with the closing wait, every enemy turn lasts at least two seconds.
        yield return new WaitForSeconds(1f);

        if (_enemy.Damaged)
        {
            _enemy.Damaged = false;
        }
        else
        {
            _enemy.SelectedCharacter.ExecuteAttack(_player.SelectedCharacter);
            UIManager.Instance.UpdateHealthBars(
                _player.SelectedCharacter.CurrentHealth,
                _player.SelectedCharacter.MaxHealth,
                _enemy.SelectedCharacter.CurrentHealth,
                _enemy.SelectedCharacter.MaxHealth
            );

            yield return _player.SelectedCharacter.PlayDamageAnimation();
        }

        yield return new WaitForSeconds(1f);
    }

    public event System.Action<BattleState> OnBattleStateChanged;
    public enum BattleState { PlayerTurn, EnemyTurn, Victory, Defeat }

    private void SetState(BattleState newState)
    {
        _currentState = newState;
        // Subscribers learn of the change before the death animations in the switch start.
        OnBattleStateChanged?.Invoke(_currentState);

        switch (newState)
        {
            case BattleState.PlayerTurn:
                Debug.Log("Player's turn!");
                break;
            case BattleState.EnemyTurn:
                Debug.Log("Enemy's turn!");
                break;
            case BattleState.Victory:  
                _enemy.SelectedCharacter.Death(() => 
                {
                    characterSpawner.SpawnEnemy();
                    UIManager.Instance.UpdateHealthBars(
                        _player.SelectedCharacter.CurrentHealth, 
                        _player.SelectedCharacter.MaxHealth,
                        _enemy.SelectedCharacter.CurrentHealth, 
                        _enemy.SelectedCharacter.MaxHealth);
                    // The previous loop has no work left after SetState, so this fresh loop
                    // carries the battle on against the new enemy.
                    StartCoroutine(BattleLoop());
                });
                break;
            case BattleState.Defeat:
                _player.SelectedCharacter.Death(() =>
                {
                   gameover.Gameover();
                });
                break;
        }
    }
}
