// Plays the host's part (what the Unity engine would do): builds a small scene from the library's
// classes, sets them going and steps frames at 1/60 s, printing what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using Sigh.SimpleEvent;
using UnityEngine;

static class Program
{
    static void Main()
    {
        // A mover sent to a target, with a callback.
        var mover = new GameObject("Mover").AddComponent<MoveToPosition>();
        mover.TargetPos(new Vector2(300, 100), () => Console.WriteLine($"frame {Time.frameCount}: arrived at {mover.transform.position}"));

        // A number display with ten blank placeholder digit sprites, 10 x 16 pixels at 1 pixel per unit.
        var blank = new Texture2D(10, 16);
        var digits = Enumerable.Range(0, 10).Select(_ => Sprite.Create(blank, new Rect(0, 0, 10, 16), new Vector2(0.5f, 0.5f), 1)).ToList();
        var display = new GameObject("Score");
        display.SetActive(false);
        var number = display.AddComponent<NumberOwner>();
        Host.SetField(number, "m_NumberSprite", new List<Sprite>(digits));

        // A clock whose task raises the number on each tick, every 0.25 s.
        var clock = display.AddComponent<ClockTaskRunner>();
        Host.SetField(clock, "_clockTime", 0.25f);
        clock.AddTask(() =>
        {
            number.Number += 7;
            var positions = Enumerable.Range(0, display.transform.childCount)
                .Select(i => display.transform.GetChild(i))
                .Where(t => t.GetComponent<SpriteRenderer>().sprite != null)
                .Select(t => t.localPosition.x.ToString("0.0"));
            Console.WriteLine($"frame {Time.frameCount}: number {number.Number}, digits at x = {string.Join(", ", positions)}");
        });
        display.SetActive(true);

        for (int frame = 1; frame <= 120; frame++)
        {
            Host.Step(1 / 60f);
            if (frame % 10 == 0 && mover.enabled)
                Console.WriteLine($"frame {frame}: mover at {mover.transform.position}");
        }
    }
}
