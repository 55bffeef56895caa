/*
 * Drives a boss with three attack choices: a melee attack, a single projectile shot, and a
 * fireball skill whose prefab is loaded from Resources. StartMoving rolls attackCombo through
 * RandomAttack, and PrepareAttack maps it to the base attack, StartShoot or UltimateAttack, with
 * cooldown forcing the base attack. ExecuteSkill faces the player and fires the bullet at once for
 * combo 2. For combo 3, ManageSkill waits for sprite frame 2, then shakes the camera and spawns
 * the fireball once through CrimsonStorm. Died drops both skill references and unloads unused
 * assets.
 */
using UnityEngine;
using Opencoding.Console;
using N_Skills;

public class BelviriaBombMan : BelviriaEnemy
{
	public BelviriaBullet bullet;
	public AudioClip shootSfx;
	
	private bool hittingGround;
	
	/// <summary>
	/// Prefab component loaded on spawn; CrimsonStorm spawns pooled copies of it.
	/// </summary>
	private BelviriaSkill fireSkill;
	
	/// <summary>
	/// Most recently spawned skill instance; cleared on death.
	/// </summary>
	private BelviriaSkill executedSkill;
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		audio = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
	}
	
	protected override void OnSpawned ()
	{
		base.OnSpawned ();
		
		
		SetSkillAttribute(.6f, 2, -2.3f, 4.2f, 100, 300, 15, .5f, 1, 1);
		

        unitMode = BOSS;
        randomMinDelay = 2000;
        randomMaxDelay = 3000;

        RunSpeed = 5;
        attackChance = 85;
        reachTargetAndAttackChance = 90;

        startAttackRange[1] = 5;
        startAttackRange[2] = 18;
        startAttackRange[3] = 10;

        attackRange[1] = 5.1f;
        attackRange[2] = 3;
        attackRange[3] = 3;

        // The (int) cast truncates, e.g. a base power of 7 becomes 8.4, then 8.
        attackPowers[1] = (int)(attackPowers[1] * 1.2f);
        attackPowers[2] = (int)(attackPowers[2] * 1.2f);
        attackPowers[3] = (int)(attackPowers[3] * 1.2f);

        maxHP *= 8;

        Exp *= 5;
		
        InitDifficulty();
		
		InitCrimsonStorm();		
	}
	
	private void InitCrimsonStorm(){
		// The prefab must sit under a Resources folder at "Skill/" followed by the enum's exact
		// name.
		GameObject skill = Resources.Load("Skill/" + Skill.fireBall.ToString()) as GameObject;
		fireSkill = skill.GetComponent<BelviriaSkill>();	
	}
	
	protected override void StartMoving ()
	{
		base.StartMoving ();
		RandomAttack();
	}
	
	protected override void ManageSkill ()
	{
		base.ManageSkill ();
		
		// Only the fireball combo reacts to animation frames here.
		if(attackCombo == 3) {
			
			if (isHitting != sprite.CurrentFrame) {
                if (sprite.CurrentFrame == 2) {
                    isHitting = sprite.CurrentFrame;
                    // hittingGround is cleared only in UltimateAttack, so the shake, sound and
                    // storm happen once per cast even if frame 2 comes round again.
                    if(hittingGround == false) {
						BelviriaGamePlay.instance.ShakeCamera();
						hittingGround = true;
						BelviriaResource.instance.PlayExplosionSound();
						
						CrimsonStorm();						
					}
                }
            }			
		}
	}
	
	private void CrimsonStorm(){		
		// If the prefab is missing, an error is logged and the storm is skipped.
		if(fireSkill == null){
			Debug.LogError("Fire Skill Data is Missing !!");
			return;
		}		
		
		executedSkill = gamePool.Spawn(fireSkill.transform).gameObject.GetComponent<BelviriaSkill>();
		
		executedSkill.SetIconMode(false);
		// Data, level and mode are all set before Execute, which gets this boss as the caster.
		executedSkill.skillData = BelviriaSkill.GetSkillData(Skill.fireBall.ToString());
		executedSkill.Level = 3;
		executedSkill.skillMode = 1;
		executedSkill.Execute(this, executedSkill);
	}

    public override void Died() {
        base.Died();
		fireSkill = null;
		executedSkill = null;
		// Clearing both fields first removes this object's references to the loaded prefab before
		// the unload runs.
		Resources.UnloadUnusedAssets();
    }
	
	protected override void RandomAttack ()
	{
		base.RandomAttack ();
		
		// From 0 to 99: below 20 is the shot (20%), 20 to 54 is the fireball (35%), and the rest
		// is melee (45%).
		int rand = Random.Range(0, 100);
        if (rand < 20) {
            attackCombo = 2;
        } else if(rand < 55){
			attackCombo = 3;
		} else {
			attackCombo = 1;
		}
	}
	
	protected void Shoot(){
        BelviriaBullet tempBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
        tempBullet.transform.localScale = transform.localScale;

        //Shooting from the front of unit
        Vector3 pos = colTarget.transform.position;
        pos.z = -9;
        tempBullet.transform.position = pos;
        // The first argument follows the negated x scale: scale 1 gives -40 and scale -1 gives 40.
        tempBullet.InitBullet(transform.localScale.x * -40, 2, attackPowers[2], this, targetUnit);
		audio.PlayOneShot(shootSfx);
	}
	
	protected void StartShoot(){
		attackCombo = 2;
		CastSkill(SHOOT_PROJECTILE);
	}
	
	protected override void AnimateAttack (float dist)
	{
		
		// The base attack animation plays only for melee; the skill combos animate through
		// ExecuteSkill.
		if(attackCombo == 1)
			base.AnimateAttack(dist);
	}
	
	
	protected override void ExecuteSkill ()
	{
		base.ExecuteSkill ();
		
		sprite.Play(SKILL);
		
		float diff = playerUnit.transform.position.x - transform.position.x;

        if (diff >= 0)
            sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
        else
            sprite.transform.localScale = new Vector3(1f, 1f, 1f);
		
		// The shot fires as soon as the skill starts, while combo 3 waits for frame 2 in
		// ManageSkill.
		if (attackCombo == 2) {
			Shoot();
		}
	}
	
	protected void UltimateAttack(){
		// Reset before casting so that this cast's frame 2 can trigger the storm.
		hittingGround = false;
		attackCombo = 3;
		CastSkill(FIRE_BALL);
	}
	
	protected override void PrepareAttack ()
	{
		if(IsUsingSkill)
			return;
			
		// During cooldown, any rolled skill falls back to melee.
		if(attackCombo == 1 || IsCoolDown) {
			attackCombo = 1;
			base.PrepareAttack();
		} else if(attackCombo == 2){
			StartShoot();
		} else {
			UltimateAttack();
		}
	}
	
	protected override bool FrameAttack ()
	{
		return sprite.CurrentFrame == 1;
	}
	
}
