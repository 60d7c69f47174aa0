/*
 * Runs level switching and undo. Levels are the SceneManagers in scenes, and a move slides one out
 * and the other in by one 1920-unit width while input is blocked. An undo point stacks a scene
 * with its state and the bag's state. Undo pops one, restores the bag, slides to that scene's
 * level, and then restores the scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager>
{
    public SceneManager[] scenes;

    public int currentSceneIndex;

    /// <summary>
    /// Newest undo point on top; scenes push one before they change state.
    /// </summary>
    public Stack<(GameScene scene, SceneState sceneState, BagState bagState)> savedStates = new Stack<(GameScene, SceneState, BagState)>();

    public float moveDuration = 0.5f;
    public Vector3 offset = new Vector3(960, 540);

    /// <summary>
    /// A counter rather than a flag, so overlapping blocks from slides and scene animations free
    /// input only when all of them have ended.
    /// </summary>
    public int blockCount;
    public bool blockInput => blockCount > 0;

    public BagBoard bagBoard;
    public Button previousButton;
    public Button nextButton;
    public Button undoButton;

    public void AddUndoPoint(GameScene scene)
    {
        savedStates.Push((scene, scene.SaveState(), Singleton<BagBoard>.instance.SaveState()));

        // Disable undo button in first scene
        undoButton.gameObject.SetActive(currentSceneIndex > 0 && CanUndo());
    }

    public bool CanUndo()
    {
        return savedStates.Count > 0;
    }

    public void UndoByButton()
    {
        if (blockInput)
            return;
        Undo();
    }

    public void Undo()
    {
        StopAllCoroutines();
        StartCoroutine(_Undo());
    }

    public IEnumerator _Undo()
    {
        if (savedStates.Count == 0)
            yield break;

        var (scene, sceneState, bagState) = savedStates.Pop();

        Singleton<BagBoard>.instance.RestoreState(bagState);

        // Waits for the slide to finish, so the scene is restored on the level now in view.
        yield return StartCoroutine(_MoveToScene(scene));

        scene.RestoreState(sceneState);

        // Disable undo button in first scene
        undoButton.gameObject.SetActive(currentSceneIndex > 0 && CanUndo());
    }

    public void MoveToScene(GameScene scene)
    {
        StopAllCoroutines();
        StartCoroutine(_MoveToScene(scene));
    }

    public void MoveLevel(int direction)
    {
        if (blockInput)
            return;
        StopAllCoroutines();
        StartCoroutine(_MoveLevel(direction));
    }

    public IEnumerator _MoveLevel(int direction)
    {
        // Every level move, including one started by undo or MoveToScene, empties the undo stack
        // and plays the sound, even when the target is out of range.
        savedStates.Clear();
        undoButton.gameObject.SetActive(false);

        Singleton<SFXManager>.instance.Play("LevelSwitch");

        if (currentSceneIndex + direction < 0 ||
            currentSceneIndex + direction >= scenes.Length)
            yield break;

        var srcSceneManager = scenes[currentSceneIndex];
        var dstSceneManager = scenes[currentSceneIndex + direction];

        var sign = System.Math.Sign(direction);

        // The target starts one width off screen on the side of travel. For direction 1 with
        // offset (960, 540), it starts at (2880, 540) and the current level ends at (-960, 540).
        // Only the sign is used, so a two-level jump still slides one width.
        dstSceneManager.transform.position = 1920 * sign * Vector3.right + offset;
        dstSceneManager.gameObject.SetActive(true);

        BlockInput(true);
        for (var t = 0f; t < moveDuration; t += Time.deltaTime)
        {
            srcSceneManager.transform.position = Vector3.Lerp(Vector3.zero, 1920 * sign * Vector3.left, t / moveDuration) + offset;
            dstSceneManager.transform.position = Vector3.Lerp(1920 * sign * Vector3.right, Vector3.zero, t / moveDuration) + offset;
            yield return 0;
        }

        dstSceneManager.transform.position = offset;
        srcSceneManager.gameObject.SetActive(false);
        BlockInput(false);

        currentSceneIndex += direction;

        bagBoard.gameObject.SetActive(currentSceneIndex != 0);
        // Next stays hidden on level 0 and from level 3 on; otherwise it follows the level's
        // satisfied flag.
        nextButton.gameObject.SetActive(currentSceneIndex > 0 && currentSceneIndex < 3 && dstSceneManager.satisfied);
        undoButton.gameObject.SetActive(currentSceneIndex > 0 && CanUndo());
    }

    public IEnumerator _MoveToScene(GameScene scene)
    {
        var sceneManager = scene.sceneManager;
        var index = scenes.ToList().IndexOf(sceneManager);


        // A scene on the level already shown needs no slide.
        if (index == currentSceneIndex)
            yield break;

        yield return StartCoroutine(_MoveLevel(index - currentSceneIndex));
    }

    public void BlockInput(bool blocked)
    {
        if (blocked)
            blockCount++;
        else blockCount--;
    }

    public void SatisfiedChanged(SceneManager scene)
    {
        // Changes on a level that is not in view leave the next button alone.
        if (scenes.ToList().IndexOf(scene) != currentSceneIndex)
            return;

        nextButton.gameObject.SetActive(currentSceneIndex < 3 && scene.satisfied);
    }

    void Update()
    {
        // Keys are ignored while input is blocked, and at most one key action runs per frame.
        if (blockCount > 0)
            return;

        if (Input.GetKeyDown(KeyCode.Z))
        {
            Undo();
            return;
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveLevel(1);
            return;
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveLevel(-1);
            return;
        }
    }

    public void Exit()
    {
        Application.Quit();
    }
}
