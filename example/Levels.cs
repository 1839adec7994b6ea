/*
 * Builds every level as a prefab under the inactive root and hands the arrays to the controller.
 * Build first makes the shared bullet and grenade prefabs, then for each level a root carrying
 * MrLevel, a shooter or thrower, an enemy and the pieces of one template; normal level i, counting
 * from 0, uses template i % 4. Helpers nest: Block adds a script to a Body, and TntCrate and
 * Button build on Block and Builder.Child. The templates look up the player and enemy already
 * placed in the level, so those two must be built before the template runs.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The level prefabs: 80 normal levels from four templates that together hold every level piece, and 24 grenade
/// levels; each has three shots, one of them gold.
/// </summary>
public static class Levels
{
    public static void Build(MrGameController controller, Transform prefabs)
    {
        // One bullet prefab with a rigidbody and a 0.1 radius circle collider, shared by every
        // level's player.
        GameObject bulletObj = Builder.Child(prefabs, "Bullet", typeof(Rigidbody2D), typeof(CircleCollider2D));
        bulletObj.tag = "Bullet";
        MrBullet bullet = bulletObj.AddComponent<MrBullet>();
        bullet.rigid = bulletObj.GetComponent<Rigidbody2D>();
        bullet.collid = bulletObj.GetComponent<CircleCollider2D>();
        bulletObj.GetComponent<CircleCollider2D>().radius = 0.1f;
        // The grenade prefab is made once and shared by all 24 throwers.
        MrGrenade grenade = GrenadePrefab(prefabs);

        // Index i % 4 picks the template: Level1 Plain, Level2 Tnt, Level3 Hinge, Level4 Hidden,
        // Level5 Plain again; Level78 has i = 77 and 77 % 4 = 1, so it gets Tnt.
        Action<Transform>[] templates = { Plain, Tnt, Hinge, Hidden };
        controller.LevelObjs = new GameObject[80];
        for (int i = 0; i < 80; i++)
        {
            Transform level = Root(prefabs, "Level" + (i + 1));
            Player(level, bullet);
            // The enemy stands on the player's row, y = -3, at x = 1.8 against the player's -2.
            Enemy(level, new Vector2(1.8f, -3));
            // Runs after Player and Enemy, since Hidden looks both up inside the level.
            templates[i % 4](level);
            controller.LevelObjs[i] = level.gameObject;
        }
        controller.grenadeLevelObjs = new GameObject[24];
        for (int i = 0; i < 24; i++)
        {
            Transform level = Root(prefabs, "GrenadeLevel" + (i + 1));
            Thrower(level, grenade);
            Enemy(level, new Vector2(1.2f, -3));
            // The wood rests on the enemy: the head's top is at -3 + 0.6 + 0.3 = -2.1 and the
            // wood's bottom at -1.75 - 0.3 = -2.05.
            Block<MrWood>(level, "Wood", new Vector2(1.2f, -1.75f), new Vector2(0.4f, 0.6f));
            TntCrate(level, "TNT", new Vector2(-0.2f, -1.5f));
            // What the crate strikes when a blast throws it.
            Block<MrBlockIron>(level, "Iron", new Vector2(-1.0f, -1.5f), new Vector2(0.4f, 0.8f), RigidbodyType2D.Static);
            controller.grenadeLevelObjs[i] = level.gameObject;
        }
        // Every one of the 80 entries gets 3 shots, of which 1 is gold.
        controller.totalBulletNum = Enumerable.Repeat(3, 80).ToArray();
        controller.goldBulletNum = Enumerable.Repeat(1, 80).ToArray();
    }

    /// <summary>
    /// MrLevel sits on the level root so LoadLevel finds it with GetComponent on the instance.
    /// </summary>
    static Transform Root(Transform prefabs, string name)
    {
        GameObject level = Builder.Child(prefabs, name);
        level.AddComponent<MrLevel>();
        return level.transform;
    }

    /// <summary>
    /// Bodies are dynamic unless told otherwise, so they fall under gravity; size sets only the box
    /// collider.
    /// </summary>
    static GameObject Body(Transform parent, string name, Vector2 position, Vector2 size, RigidbodyType2D bodyType = RigidbodyType2D.Dynamic)
    {
        GameObject go = Builder.Child(parent, name, position, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
        go.GetComponent<Rigidbody2D>().bodyType = bodyType;
        go.GetComponent<BoxCollider2D>().size = size;
        return go;
    }

    static T Block<T>(Transform level, string name, Vector2 position, Vector2 size, RigidbodyType2D bodyType = RigidbodyType2D.Dynamic) where T : Component
    {
        return Body(level, name, position, size, bodyType).AddComponent<T>();
    }

    static ParticleSystem Effect(Transform parent, string name)
    {
        return Builder.Child(parent, name, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
    }

    static void Player(Transform level, MrBullet bullet)
    {
        // The player stands at (-2, -3); the gun point is 0.5 to the right of the hand.
        MrPlayer player = Builder.Child(level, "Player", new Vector2(-2, -3)).AddComponent<MrPlayer>();
        player.handTrans = Builder.Child(player.transform, "hand").transform;
        player.gunPointTrans = Builder.Child(player.handTrans, "gunPoint", new Vector2(0.5f, 0)).transform;
        player.bullet = bullet;
    }

    /// <summary>
    /// An enemy with two Enemy-tagged body parts.
    /// </summary>
    static void Enemy(Transform level, Vector2 position)
    {
        // The enemy's children are made in order blood, head, body, so child index 1 is the head,
        // which Hidden relies on.
        MrEnemy enemy = Builder.Child(level, "Enemy", position).AddComponent<MrEnemy>();
        enemy.bloodEffect = Effect(enemy.transform, "blood");
        // The 0.6 boxes touch: the body spans -0.3 to 0.3 and the head, centred at 0.6, spans 0.3
        // to 0.9.
        Body(enemy.transform, "head", new Vector2(0, 0.6f), new Vector2(0.6f, 0.6f)).tag = "Enemy";
        Body(enemy.transform, "body", Vector2.zero, new Vector2(0.6f, 0.6f)).tag = "Enemy";
    }

    /// <summary>
    /// A pressure button on its base; pressed, it slides 0.09 along the base.
    /// </summary>
    static MrButton Button(Transform level, string name, Vector2 position, MrButton.ButtonType type, GameObject target)
    {
        // The base object carries the position; the trigger child sits at its origin.
        Transform buttonBase = Builder.Child(level, name + "Base", position).transform;
        BoxCollider2D trigger = Builder.Child(buttonBase, name, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        // A trigger detects overlaps without blocking bodies, so a shot or block passes into it.
        trigger.isTrigger = true;
        trigger.size = new Vector2(0.4f, 0.4f);
        MrButton button = trigger.gameObject.AddComponent<MrButton>();
        button.buttonType = type;
        button.targetObj = target;
        return button;
    }

    static MrBlockTNT TntCrate(Transform level, string name, Vector2 position)
    {
        MrBlockTNT tnt = Block<MrBlockTNT>(level, name, position, new Vector2(0.8f, 0.8f));
        tnt.textObj = Builder.Child(tnt.transform, "text");
        // The rope object is placed 0.8 above the crate but parented to the level, so it does not
        // follow the crate when the crate moves.
        tnt.ropeObj = Builder.Child(level, name + "Rope", position + new Vector2(0, 0.8f));
        tnt.psOjbs = new[] { Effect(tnt.transform, "blast") };
        // The blast's name holds "TNT", so a crate it reaches explodes too.
        CircleCollider2D blast = Builder.Child(tnt.transform, "TNTEffect", typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        blast.isTrigger = true;
        // A 1.5 radius in the crate's local units, three times the reach of its 0.8 box from
        // centre to edge.
        blast.radius = 1.5f;
        tnt.tntEffectCollider = blast;
        return tnt;
    }

    static void Plain(Transform level)
    {
        // A static iron bar 2 wide and 0.3 high at y = 4, well above both figures.
        Block<MrBlockIron>(level, "Iron", new Vector2(0, 4), new Vector2(2, 0.3f), RigidbodyType2D.Static);
    }

    /// <summary>
    /// Two TNT crates and a wooden plank within each other's blast, which reaches the enemy; a button sets off the first.
    /// A shot reaches the wood clear of both crates.
    /// </summary>
    static void Tnt(Transform level)
    {
        // The two crates are about 1.14 apart, inside the 1.5 blast; the head box's nearest
        // corner, (1.5, -2.1), lies about 1.17 from this crate, so the blast reaches the enemy.
        MrBlockTNT tnt = TntCrate(level, "TNT", new Vector2(0.5f, -1.5f));
        TntCrate(level, "TNT (1)", new Vector2(-0.6f, -1.2f));
        Block<MrWood>(level, "Wood", new Vector2(-1.0f, -0.2f), new Vector2(0.6f, 0.3f));
        // The button targets the first crate, at (0.5, -1.5).
        Button(level, "TNTButton", new Vector2(-1.5f, 1), MrButton.ButtonType.triggerTNT, tnt.gameObject);
    }

    /// <summary>
    /// A plank hinged on an anchor, a weight block with a moved mass centre and a plain block.
    /// </summary>
    static void Hinge(Transform level)
    {
        // A static 0.2 box that the plank's hinge holds on to.
        Rigidbody2D anchor = Body(level, "HingeAnchor", new Vector2(-1.3f, 1), new Vector2(0.2f, 0.2f), RigidbodyType2D.Static).GetComponent<Rigidbody2D>();
        MrBlockRotate plank = Block<MrBlockRotate>(level, "Plank", new Vector2(0, 1), new Vector2(2, 0.2f));
        plank.rigid = plank.GetComponent<Rigidbody2D>();
        plank.hinge = plank.gameObject.AddComponent<HingeJoint2D>();
        plank.hinge.connectedBody = anchor;
        plank.force = 100;
        // MrJointAnchor gets the level root, the anchor's body and the plank's hinge.
        MrJointAnchor jointAnchor = anchor.gameObject.AddComponent<MrJointAnchor>();
        jointAnchor.JointRoot = level;
        jointAnchor.rigid = anchor;
        jointAnchor.hinge = plank.hinge;
        MrBlockNormal weight = Block<MrBlockNormal>(level, "Weight", new Vector2(1.5f, 2.5f), new Vector2(0.6f, 0.6f));
        weight.blockType = MrBlockNormal.BlockType.WeightBlock;
        weight.force = 50;
        // The mass centre target is a child 0.2 below the weight's centre.
        weight.gameObject.AddComponent<MrRigidbodyMassCenter>().targetPos = Builder.Child(weight.transform, "massCenter", new Vector2(0, -0.2f)).transform;
        Block<MrBlockNormal>(level, "Block", new Vector2(-1.5f, 2.5f), new Vector2(0.6f, 0.6f));
    }

    /// <summary>
    /// A hidden block and its button, a glass pane and the button that takes it away, a hidden prop with its two
    /// buttons, and the enemy skin holder.
    /// </summary>
    static void Hidden(Transform level)
    {
        // The hide block carries its own polygon collider, line renderer and mesh filter instead
        // of a box collider.
        GameObject hideObj = Builder.Child(level, "HideBlock", new Vector2(0.5f, 2), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(LineRenderer), typeof(MeshFilter));
        MrBlockHide hide = hideObj.AddComponent<MrBlockHide>();
        hide.lineRenderer = hideObj.GetComponent<LineRenderer>();
        hide.TerrainLineObj = Builder.Child(hideObj.transform, "terrainLine");
        hide.spriteRenderer = hideObj.GetComponent<SpriteRenderer>();
        hide.collider2dComponent = hideObj.GetComponent<PolygonCollider2D>();
        hide.rigid = hideObj.GetComponent<Rigidbody2D>();
        hide.lineMat = new Material { name = "line" };
        // The mesh holds the four corners of a unit square centred on the block, from -0.5 to 0.5
        // on each axis.
        hideObj.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(0.5f, 0.5f), new Vector3(-0.5f, 0.5f) } };
        Button(level, "HideButton", new Vector2(-0.5f, 0), MrButton.ButtonType.blockHide, hideObj);

        MrBlockGlass glass = Block<MrBlockGlass>(level, "Glass", new Vector2(1, 0.8f), new Vector2(0.2f, 1.2f), RigidbodyType2D.Static);
        glass.thisCollid = glass.GetComponent<Collider2D>();
        // Takes the level's first enemy, which exists because Build places it before the template
        // runs; child 1 is its head.
        glass.targetLayer = level.GetComponentsInChildren<MrEnemy>(true)[0].transform.GetChild(1).gameObject;
        // Only the head is moved to layer 9; the body keeps its layer.
        glass.targetLayer.layer = 9;
        glass.targetCollids = new Collider2D[] { glass.targetLayer.GetComponent<Collider2D>() };
        Button(level, "GlassButton", new Vector2(2, 0), MrButton.ButtonType.closeGlass, glass.gameObject);

        GameObject propObj = Builder.Child(level, "PropHide", new Vector2(-1, 3), typeof(PolygonCollider2D), typeof(LineRenderer));
        MrPropHide prop = propObj.AddComponent<MrPropHide>();
        prop.targetProp = Builder.Child(propObj.transform, "prop");
        // The prop starts inactive beneath its cover.
        prop.targetProp.SetActive(false);
        prop.hideProp = Builder.Child(propObj.transform, "cover");
        prop.lineRenderer = propObj.GetComponent<LineRenderer>();
        // The prop shares the hide block's material instance rather than making its own.
        prop.lineMat = hide.lineMat;
        Button(level, "PropButton", new Vector2(-1.2f, 1.5f), MrButton.ButtonType.PropHide, propObj);
        // Both the prop button and the TNT hide button act on the same prop object, each with its
        // own button type.
        Button(level, "TNTHideButton", new Vector2(2.2f, 2.8f), MrButton.ButtonType.TNTHide, propObj);

        MrLevelEnemySkinUpdate skins = level.gameObject.AddComponent<MrLevelEnemySkinUpdate>();
        // The skin updater's level list holds only this level's MrLevel.
        skins.levels = new[] { level.GetComponent<MrLevel>() };
        skins.enemySkinSprites = new[] { new Sprite { name = "enemySkin" } };
        // Finds the player that Build placed before the template ran.
        skins.player = level.GetComponentsInChildren<MrPlayer>(true)[0];
    }

    static void Thrower(Transform level, MrGrenade grenade)
    {
        MrGrenadeManager thrower = Builder.Child(level, "Thrower", new Vector2(-2, -3)).AddComponent<MrGrenadeManager>();
        thrower.handTrans = Builder.Child(thrower.transform, "hand").transform;
        thrower.grenadeTrans = Builder.Child(thrower.handTrans, "grenadePoint").transform;
        thrower.gunPointInitTrans = Builder.Child(thrower.transform, "gunPointInit").transform;
        thrower.forceTrans = Builder.Child(thrower.transform, "force").transform;
        // Ten force sprites, named force0 to force9, under the force transform.
        thrower.forceImgs = new SpriteRenderer[10];
        for (int i = 0; i < 10; i++)
        {
            thrower.forceImgs[i] = Builder.Child(thrower.forceTrans, "force" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        }
        thrower.frontSight = Builder.Child(thrower.transform, "frontSight", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        thrower.grenade = grenade;
        thrower.defaultGrenadeRange = 2;
    }

    /// <summary>
    /// The grenade: a solid body while it flies, and a blast trigger that kills the enemies it reaches.
    /// </summary>
    static MrGrenade GrenadePrefab(Transform prefabs)
    {
        // MrTntTrigger comes with the grenade's other components.
        GameObject go = Builder.Child(prefabs, "Grenade", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PointEffector2D), typeof(MrTntTrigger));
        MrGrenade grenade = go.AddComponent<MrGrenade>();
        grenade.rigid = go.GetComponent<Rigidbody2D>();
        grenade.spriteRenderer = go.GetComponent<SpriteRenderer>();
        grenade.effect2D = go.GetComponent<PointEffector2D>();
        // The solid collider, radius 0.15, is the one that touches the world in flight.
        CircleCollider2D body = go.AddComponent<CircleCollider2D>();
        body.radius = 0.15f;
        grenade.colliderCollision = body;
        // A second circle collider serves as the blast trigger and starts disabled, so only the
        // solid one collides until it is switched on.
        grenade.colliderTrigger = go.AddComponent<CircleCollider2D>();
        grenade.colliderTrigger.isTrigger = true;
        grenade.colliderTrigger.enabled = false;
        grenade.psOjbs = new[] { Effect(go.transform, "boom") };
        return grenade;
    }
}
