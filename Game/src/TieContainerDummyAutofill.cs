/*
 * Runs a self-playing demo field in an endless loop. Start builds a normal-size round set, turns
 * off tile pickup, sets up a one-player analyser, clears and animates in the field, then hands the
 * set to feed, field and analyser. OnEnable starts the AutoPlace coroutine, which waits, animates
 * the tiles, lets the AI place one tile at a time with random pauses until the field is filled,
 * animates the tiles out and then calls Start and OnEnable again. animationState records which
 * stage has finished, and OnDisable stops all coroutines.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Dummy field, which automatically places tiles
/// </summary>
public class TieContainerDummyAutofill : MonoBehaviour
{
    [SerializeField]
    HexFieldComponent m_field;

    [SerializeField]
    FieldAnalyserComponent m_analyzer;

    [SerializeField]
    TileFeed m_feed;

    [SerializeField]
    float m_delay = 4.0F;

    [SerializeField]
    float m_secondsBetweenTilesMin = 2.0F;

    [SerializeField]
    float m_secondsBetweenTilesMax = 5.0F;

    /// <summary>
    /// Each read draws a new pause between the minimum and maximum, for example somewhere from 2 to
    /// 5 seconds with the defaults.
    /// </summary>
    private float m_secondsBetweenTiles { get { return Random.RandomRange(m_secondsBetweenTilesMin, m_secondsBetweenTilesMax); } }

    TieRoundSet m_roundSet;
    bool animOut;


    /// <summary>
    /// 0 before the intro animation, 1 after it, 2 once the field is filled, 3 after the outro;
    /// after a disable and re-enable, stages already finished are skipped.
    /// </summary>
    private int animationState;


    /// <summary>
    /// Determine if the field has been completed by playes
    /// </summary>
    private bool Completed
    {
        get
        {
            // Before the analyser exists the field counts as not completed, so the placement loop
            // keeps waiting.
            return m_analyzer.Analyser == null ? false : m_analyzer.Analyser.IsFilled;
        }
    }

    void Start()
    {
        m_roundSet = new TieRoundSet();
        TieRoundSet.FillFeed(m_roundSet, TieRoundSet.FeedNormalSize);

        m_feed.EnablePickup = false;
        m_analyzer.Setup(1, false);

        Reset();

        animOut = false;
        m_field.AnimateTiles(false, m_delay, false);



        SetupAutoPlace();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnEnable()
    {
        StartCoroutine("AutoPlace");
    }

    void SetupAutoPlace()
    {
        m_feed.FillFromSet(m_roundSet, 0);
        m_field.FillFromSet(m_roundSet, m_feed);
        m_analyzer.FillFromSet(m_roundSet);
        m_analyzer.Analyser.Analyse();
        m_field.SetDropMode(m_roundSet.DropMode);
    }

    void Reset()
    {
        m_field.ClearTiles();
        m_analyzer.Reset();
        m_feed.Reset();
    }

    /// <summary>
    /// Worker that places tiles automatically
    /// </summary>
    IEnumerator AutoPlace()
    {
        yield return new WaitForSeconds(1.0F);

        FieldAnalyser.Mode = TakeItEasyMode.Normal;

        if (animationState < 1)
        {
            m_field.AnimateTiles(!Completed, m_delay, false);
            yield return new WaitForSeconds(m_delay);
            animationState = 1;
        }

        if (animationState < 2)
        {

            while (!Completed)
            {
                AutoPlaceOneTile();
                yield return new WaitForSeconds(m_secondsBetweenTiles);
            }
            yield return new WaitForSeconds(m_delay);
            animationState = 2;
        }

        if (animationState < 3)
        {
            m_field.AnimateTiles(true, m_delay, true);
            yield return new WaitForSeconds(m_delay);
            animationState = 3;
        }

        // Rebuilds the round and restarts the loop; animationState is zeroed after Start so the
        // new pass runs every stage again.
        Start();
        animationState = 0;
        OnEnable();
    }

    void AutoPlaceOneTile()
    {
        // With an empty feed nothing is placed and the loop just waits for the next pause.
        var tile = m_feed.LastTile;

        if (tile)
        {
            if (tile.IsBound)
            {
                tile.UnBind();
            }

            m_field.PlaceTileAI(tile, m_analyzer.Analyser);
        }
    }
}
