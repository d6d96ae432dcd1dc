/*
 * Checks the props that go with the pets, each built from bare objects with Make and Child, driven
 * by calling its public methods and stepping the engine host. Covers boxes that are knocked up and
 * later reset, seal and basset toy sequences with their end positions and timed fish, giraffe
 * carrots shown one at a time, and two AimIK helpers. One helper follows its pin every frame and
 * the other aims once.
 */
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;
using static HomeScene;
using static PetTests;

public class PetToysTests
{
    [Fact]
    public void HitBoxesReturnToTheirStartFourAndAHalfSecondsAfterTheLastHit()
    {
        EngineHost.Reset();
        GameObject boxes = Make("Boxes", null, false);
        boxes.AddComponent<BoxControler>();
        BoxTrriger[] box = new BoxTrriger[2];
        for (int i = 0; i < 2; i++)
        {
            // Boxes sit 0.5 apart on x, so their reset positions are (0, 0, 0) and (0.5, 0, 0).
            GameObject b = Child(boxes, "Box" + i, new Vector3(i * 0.5f, 0, 0));
            // Gravity is off, so only the applied force moves a box.
            b.AddComponent<Rigidbody>().useGravity = false;
            box[i] = b.AddComponent<BoxTrriger>();
        }
        boxes.SetActive(true);
        EngineHost.Step();

        // Box 0 is hit at 0 s and box 1 at 1 s. At 4.5 s box 0 is still away; by 5.1 s both are
        // back with box 1 kinematic, and by 5.6 s box 1 is no longer kinematic.
        box[0].GiveBoxForce();
        EngineHost.Run(1f);
        Assert.True(box[0].transform.position.y > 0.1f);
        box[1].GiveBoxForce();
        EngineHost.Run(3.5f);
        Assert.NotEqual(Vector3.zero, box[0].transform.position);
        EngineHost.Run(0.6f);
        Assert.Equal(Vector3.zero, box[0].transform.position);
        Assert.Equal(new Vector3(0.5f, 0, 0), box[1].transform.position);
        Assert.True(box[1].GetComponent<Rigidbody>().isKinematic);
        EngineHost.Run(0.5f);
        Assert.False(box[1].GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void SealRingJumpsToItsEndThenTheFishShowsForASecondAndAHalf()
    {
        EngineHost.Reset();
        GameObject seal = Make("Seal", null, false);
        SealAnimatedToysControler toys = seal.AddComponent<SealAnimatedToysControler>();
        toys.playerAni = seal.AddComponent<Animator>();
        toys.gameobjA = Child(seal, "Ball", Vector3.zero);
        toys.gameobjA.AddComponent<Animator>();
        toys.gameobjB = Child(seal, "Ring", Vector3.zero, false);
        toys.gameobjB.AddComponent<SealToyAnimationEnd>().alphabet = "B";
        toys.gameobjD = Child(seal, "Pool", Vector3.zero, false);
        toys.actionB_path = Child(seal, "RingEnd", new Vector3(2, 0, 0)).transform;
        toys.Fish = Child(seal, "Fish", Vector3.zero, false);
        seal.SetActive(true);
        EngineHost.Step();

        toys.ActionB();
        Assert.False(toys.gameobjA.activeSelf);
        EngineHost.Run(1.2f);
        Assert.Equal(new Vector3(2, 0, 0), toys.gameobjB.transform.position);
        toys.gameobjB.GetComponent<SealToyAnimationEnd>().EndAnimation();
        Assert.False(toys.gameobjB.activeSelf);
        Assert.Equal(Vector3.zero, toys.gameobjB.transform.position);
        Assert.True(toys.Fish.activeSelf);
        EngineHost.Run(1.6f);
        Assert.False(toys.Fish.activeSelf);
        toys.ActionB();   // the ball is hidden already
        Assert.True(toys.gameobjB.activeSelf);
    }

    [Fact]
    public void BassetFrisbeeJumpsToItsSpotOneToyAtATime()
    {
        EngineHost.Reset();
        GameObject dog = Make("Basset", null, false);
        Animator ani = dog.AddComponent<Animator>();
        BassetAnimatedToysControler toys = dog.AddComponent<BassetAnimatedToysControler>();
        toys.gameobjA = Child(dog, "Frisbee", Vector3.zero);
        toys.gameobjA.AddComponent<Animator>();
        toys.gameobjB = Child(dog, "Walk", Vector3.zero, false);
        toys.gameobjD = Child(dog, "Hole", Vector3.zero, false);
        toys.ball_posA1 = Child(dog, "Spot", new Vector3(0, 0, 2)).transform;
        dog.SetActive(true);
        EngineHost.Step();

        ani.SetState("Enter", "EnterGame");
        toys.ActionD();
        Assert.False(toys.gameobjD.activeSelf);
        ani.SetState("Idle", "Idle");
        toys.ActionA1();
        EngineHost.Run(0.45f);
        Assert.Equal(Vector3.zero, toys.gameobjA.transform.position);
        EngineHost.Run(0.7f);
        Assert.Equal(new Vector3(0, 0, 2), toys.gameobjA.transform.position);
        toys.ActionD();
        Assert.True(toys.gameobjD.activeSelf);
        Assert.False(toys.gameobjA.activeSelf);
        toys.enabled = false;
        Assert.False(toys.gameobjD.activeSelf);
    }

    [Fact]
    public void GiraffeCarrotsShowInTurn()
    {
        EngineHost.Reset();
        GiraffeCarrotAnim c = new GameObject("Giraffe").AddComponent<GiraffeCarrotAnim>();
        c.carrot1 = Child(c.gameObject, "Carrot1", Vector3.zero);
        c.carrot2 = Child(c.gameObject, "Carrot2", Vector3.zero, false);
        c.carrot3 = Child(c.gameObject, "Carrot3", Vector3.zero, false);
        c.ShowCarrot2();
        Assert.True(!c.carrot1.activeSelf && c.carrot2.activeSelf);
        c.ShowCarrot3();
        Assert.True(!c.carrot2.activeSelf && c.carrot3.activeSelf);
        c.HideAllCarrot();
        Assert.False(c.carrot3.activeSelf);
    }

    [Fact]
    public void AimMoveFollowsThePinEachFrameAndAimMoveOnceAfterAFifthOfASecond()
    {
        EngineHost.Reset();
        Transform pin = new GameObject("Pin").transform;
        pin.position = new Vector3(1, 2, 0);
        AimMove each = new GameObject("Target").AddComponent<AimMove>();
        AimMoveOnce once = new GameObject("Target2").AddComponent<AimMoveOnce>();
        (each.transform.position, once.transform.position) = (new Vector3(0, 2, 1), new Vector3(0, 2, 2));
        (each.pin, once.pin) = (pin, pin);
        (each.aimIK, once.aimIK) = (new GameObject("Head").AddComponent<AimIK>(), new GameObject("Neck").AddComponent<AimIK>());
        EngineHost.Step();
        Assert.Equal(new Vector3(0, 2, 1), each.aimIK.solver.IKPosition);
        EngineHost.Run(0.16f);
        Assert.Equal(Vector3.zero, once.aimIK.solver.IKPosition);
        EngineHost.Run(0.06f);
        Assert.Equal(new Vector3(0, 2, 2), once.aimIK.solver.IKPosition);
        Assert.True(once.aimIK.transform.forward == new Vector3(1, 2, 0).normalized);
        pin.position = new Vector3(-1, 0, 0);
        EngineHost.Step();
        Assert.True(each.aimIK.transform.forward == Vector3.left);
        Assert.True(once.aimIK.transform.forward == new Vector3(1, 2, 0).normalized);
    }
}
