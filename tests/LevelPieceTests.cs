/*
 * Loads normal-mode levels 2, 3 and 4 and checks their pieces: TNT crates set off by a button or a
 * hard impact, a hidden block, glass and a covered prop opened by buttons, outlines drawn by a
 * menu command, hinged pieces, and the background's rect menus. Play opens a level in the save
 * before loading it. The tests then shoot, wait or run menu commands through the host and read
 * renderers, layers, velocities and saved stars.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPieceTests : GameTest
{
    /// <summary>
    /// Writing 0 opens the level before PlayNormal loads it; 0 is what a fresh save holds for an
    /// open, unplayed level, and locked ones hold -1. Index id - 1 in row 1 fits chapter-1 ids 1 to
    /// 16 only, so Play(2) writes slot 1.
    /// </summary>
    static void Play(int id)
    {
        Save.normalLevelData[1][id - 1] = 0;
        PlayNormal(id);
    }

    static MrEnemy Enemy => Find("Enemy").GetComponent<MrEnemy>();

    /// <summary>
    /// Sweeps the body's colliders up to 10 units toward the target's position and reports whether
    /// any of the first count results lies on the target object. The buffer keeps at most five
    /// hits, so a target behind five others reads as missed.
    /// </summary>
    static bool Hits(string from, string to)
    {
        Rigidbody2D body = Find(from).GetComponent<Rigidbody2D>();
        GameObject target = Find(to);
        var hits = new RaycastHit2D[5];
        int count = body.Cast(target.transform.position - body.transform.position, new ContactFilter2D(), hits, 10);
        return hits.Take(count).Any(h => h.collider.gameObject == target);
    }

    [Fact]
    public void TntButtonSetsOffTheCrateWhoseBlastChainsKillsTheEnemyAndBreaksTheWood()
    {
        Play(2);
        // This one shot must clear both crates and the wood and end the level; slot 1 of row 1 is
        // level 2, and 3 is its saved star count.
        Shoot(-1.5f, 1);

        Assert.False(Shown("TNT"));
        Assert.False(Shown("TNT (1)"));
        Assert.False(Shown("Wood"));
        Assert.True(Shown("ResultPanel"));
        Assert.Equal(3, Save.normalLevelData[1][1]);
    }

    [Fact]
    public void ShotAtTheWoodBreaksItAndLeavesTheCratesStanding()
    {
        Play(2);
        Shoot(-1.1f, -0.2f);

        Assert.False(Shown("Wood"));
        Assert.True(Find("TNT").GetComponent<SpriteRenderer>().enabled);
        Assert.True(Find("TNT (1)").GetComponent<SpriteRenderer>().enabled);
        Assert.False(Enemy.isDead);
    }

    [Theory]
    [InlineData(6f, false)]
    [InlineData(6.5f, true)]
    public void TntExplodesOnlyOnImpactsFasterThanSix(float speed, bool explodes)
    {
        Play(2);
        SpriteRenderer crate = Find("TNT (1)").GetComponent<SpriteRenderer>();
        // The wood falls straight down onto the crates. At 6 the crate must stay whole and the
        // enemy alive, and at 6.5 both must go, which puts the threshold above 6.
        Find("Wood").GetComponent<Rigidbody2D>().velocity = new Vector2(0, -speed);
        Do("wait 0.5");

        Assert.Equal(!explodes, crate.enabled);
        Assert.Equal(explodes, Enemy.isDead);
    }

    [Fact]
    public void HiddenBlockAndGlassOpenThroughTheirOneShotButtonsAndGlassIgnoresItsTarget()
    {
        Play(4);
        MrBlockHide hide = Find("HideBlock").GetComponent<MrBlockHide>();
        GameObject glass = Find("Glass");
        // Before its button is hit, the block is only an outline: no collider, no sprite and a
        // static body.
        Assert.False(hide.collider2dComponent.enabled || hide.spriteRenderer.enabled);
        Assert.True(hide.lineRenderer.enabled);
        Assert.Equal(RigidbodyType2D.Static, hide.rigid.bodyType);
        Assert.Contains("(0.5000, 0.5000, 0.0000)", Output("menu HideBlock 网格坐标"));

        Assert.Equal(19, glass.layer);
        // The sweeps pin down what reaches the glass. The body on its own layer does and the head
        // does not, while neither layer 0 for the head nor layer 9 for the body makes a hit.
        Assert.True(Hits("Enemy/body", "Glass"));
        Assert.False(Hits("Enemy/head", "Glass"));
        Find("Enemy/head").layer = 0;
        Assert.False(Hits("Enemy/head", "Glass"));
        Find("Enemy/body").layer = 9;
        Assert.False(Hits("Enemy/body", "Glass"));

        Shoot(-0.5f, 0, 1);
        Assert.True(hide.collider2dComponent.enabled && hide.spriteRenderer.enabled && hide.TerrainLineObj.activeSelf);
        Assert.False(hide.lineRenderer.enabled);
        Assert.Equal(RigidbodyType2D.Dynamic, hide.rigid.bodyType);

        // The first shot at the glass button hides the glass. Once the glass is shown again, a
        // second shot at the same button leaves it shown, so the button acts once.
        Shoot(2, 0, 1);
        Assert.False(glass.activeSelf);
        glass.SetActive(true);
        Vector3 button = Find("GlassButton").transform.position;
        Shoot(button.x, button.y, 1);
        Assert.True(glass.activeSelf);
    }

    [Theory]
    [InlineData(-1.2f, 1.5f)]
    [InlineData(2.2f, 2.8f)]
    public void EitherPropButtonShowsThePropAndHidesItsCover(float x, float y)
    {
        Play(4);
        Assert.False(Shown("PropHide/prop"));
        Shoot(x, y, 1);

        Assert.True(Shown("PropHide/prop"));
        Assert.False(Shown("PropHide/cover"));
        Assert.False(Find("PropHide").GetComponent<LineRenderer>().enabled);
    }

    [Theory]
    [InlineData("HideBlock", 1f)]
    [InlineData("PropHide", 2f)]
    public void OutlineCornersSitHalfTheLineWidthInsideTheColliderScaledBack(string name, float scale)
    {
        Play(4);
        Find(name).transform.localScale = new Vector3(scale, scale, 1);
        Do("menu " + name + " 绘制边缘直线");

        LineRenderer line = Find(name).GetComponent<LineRenderer>();
        // The 0.05-wide line's half width of 0.025 is moved inside the collider edge at 0.5,
        // divided by the scale so it stays 0.025 in world units: scale 1 gives 0.475 and scale 2
        // gives 0.4875. The corners go bottom-left, bottom-right, top-right, top-left, at z = -1.
        float inner = 0.5f - 0.025f / scale;
        Vector2[] expected = { new(-inner, -inner), new(inner, -inner), new(inner, inner), new(-inner, inner) };
        Assert.Equal(4, line.positionCount);
        Assert.True(line.loop);
        Assert.Equal(0.05f, line.startWidth);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(expected[i].x, line.GetPosition(i).x, 4);
            Assert.Equal(expected[i].y, line.GetPosition(i).y, 4);
            Assert.Equal(-1, line.GetPosition(i).z);
        }
    }

    [Fact]
    public void HingeLevelSetsMassCentreLogsJointAnchorAndOnlyTheWeightBlockIsPushed()
    {
        // The anchor is changed on the level-3 prefab before the level is opened from the list, so
        // the clone's log must show (0.25, 0.75). Slot 2 of row 1 is opened by hand because Play
        // is not used here.
        MrGameController.Instance.LevelObjs[2].GetComponentsInChildren<MrJointAnchor>(true)[0].hinge.connectedAnchor = new Vector2(0.25f, 0.75f);
        Save.normalLevelData[1][2] = 0;
        string log = Output("click norListBtn", "wait 0.5", "click Level3/levelBtn", "wait 2.5");
        Rigidbody2D weight = Find("Weight").GetComponent<Rigidbody2D>();
        Rigidbody2D block = Find("Block").GetComponent<Rigidbody2D>();
        block.GetComponent<MrBlockNormal>().force = 50;

        Assert.Contains("(0.25, 0.75)", log);
        Assert.Equal(new Vector2(0, -0.2f), weight.centerOfMass);

        Shoot(1.5f, 2.5f, 1);
        Shoot(-1.5f, 2.5f, 1);
        // force 50 over one fixed step of 0.02 on a mass of 1
        Assert.Equal(1, weight.velocity.magnitude, 4);
        Assert.Equal(Vector2.zero, block.velocity);
    }

    [Theory]
    [InlineData(-0.8f, 0f, 0.15f, 0.3f)]
    [InlineData(0.3f, 0f, 1.2f, 1.6f)]
    [InlineData(1.5f, 0.8f, 2f, 2f)]
    public void HingedPlankIsPushedByTheHitsShareOfItsLengthHalvedNearThePivotFullPastTheEnd(float aimX, float shift, float min, float max)
    {
        // Moving the plank to (shift, 1) before shooting along y = 1 sets where along its length
        // the hit lands. The ranges carry 1e-4 of slack so the exact 2 of the last row survives
        // float rounding.
        Play(3);
        Rigidbody2D plank = Find("Plank").GetComponent<Rigidbody2D>();
        plank.transform.position = new Vector3(shift, 1);
        Shoot(aimX, 1, 0.5f);

        Assert.InRange(plank.velocity.magnitude, min - 1e-4f, max + 1e-4f);
    }

    [Fact]
    public void BackgroundMenusSetTheRectOffsetsAndLiftItToTheTargetsHeight()
    {
        MrBgController bg = Find("Canvas/Background").GetComponent<MrBgController>();
        bg.rectRightTop = new Vector2(10, 20);
        bg.rectLeftBottom = new Vector2(-30, -40);
        bg.targetTrans.position = new Vector3(1, 1);
        Do("menu Canvas/Background Rect设置");
        Assert.Equal(new Vector2(10, 20), bg.rectTrans.offsetMax);
        Assert.Equal(new Vector2(-30, -40), bg.rectTrans.offsetMin);
        float x = bg.rectTrans.localPosition.x;

        Do("menu Canvas/Background 转UI坐标");
        // The expected y is worked out the way the stubs do it: the world point goes to screen
        // pixels through the main camera, then the canvas position is subtracted.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(bg.canvas, Camera.main.WorldToScreenPoint(bg.targetTrans.position), Camera.main, out Vector2 target);
        Assert.Equal(target.y, bg.rectTrans.localPosition.y);
        Assert.Equal(x, bg.rectTrans.localPosition.x);
    }
}
