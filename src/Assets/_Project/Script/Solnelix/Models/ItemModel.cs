/*
 * Runs the current player's item actions against the server: equipping and unequipping, switching
 * the current set, power-up, evolution, protection toggling, selling, and spending diamonds or
 * skill-recovery items. Each public method calls a private Api method, which posts form fields
 * through CallApi and usually deserializes a JSON result class. A continuation (ContinueWith or
 * Reduce) then writes the returned records into the GameDb tables or into Session.CurrentPlayer.
 * The local state therefore follows the server's response instead of being computed on the client.
 * CheckEvolutionRequirements is the only part that sends nothing: it reads evolution master data
 * and the player's holdings to decide whether evolution is allowed.
 */
using Beltelio;
using Beltelio.Data;
using Beltelio.Diagnostics;
using Beltelio.Net.Http;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solnelix.Models {
	/// <summary>
	/// アイテム関連の操作を担当するモデル。
	/// </summary>
	public sealed class ItemModel : ModelBase {
		/// <summary>
		/// Single shared instance; Instance hands it out through AutoSingleton's implicit
		/// conversion to ItemModel.
		/// </summary>
		private static AutoSingleton<ItemModel> _sInstance = new AutoSingleton<ItemModel>();
		public static ItemModel Instance { get { return _sInstance; } }

		/// <summary>
		/// 指定された装備品を装備する。
		/// </summary>
		/// <param name="set">最終装備を含んだ編成セットオブジェクト</param>
		/// <param name="equipment">装備するアイテムのインスタンス</param>
		/// <returns>非同期操作</returns>
		public Operation Equip(EquipmentSet set, Equipment equipment) {
			// The equipment's own id becomes the new value of whichever slot UpdateEquipmentSet
			// picks from the equipment's type.
			return UpdateEquipmentSet(set, equipment, equipment.Id);
		}

		/// <summary>
		/// 指定された装備品を外す。
		/// </summary>
		/// <param name="set">最終装備を含んだ編成セットオブジェクト</param>
		/// <param name="equipment">外す装備のインスタンス</param>
		/// <returns>非同期操作</returns>
		public Operation TakeOff(EquipmentSet set, Equipment equipment) {
			Dbg.Assert(equipment.IsEquiped, "Equipment should be equiped.");

			// 0 is the value UpdateEquipmentSet uses for an empty slot, so sending it clears the
			// slot that matches the equipment's type.
			return UpdateEquipmentSet(set, equipment, 0);
		}

		/// <summary>
		/// 現在の編成を変更する。
		/// </summary>
		/// <param name="newSet">新しい編成</param>
		/// <returns>非同期操作</returns>
		public Operation ChangeCurrentEquipmentSet(EquipmentSetSlim newSet) {
			var setId = newSet.Id;

			// The avatar's current set is switched only inside the continuation, after the request
			// returns, so the local choice follows the server.
			return
				ApiUpdateCurrentSet(setId)
				.ContinueWith(_ =>
				{
					// API呼び出しが成功したら、側操作する
					Session.CurrentPlayer.Avatar.ChangeCurrentEquipmentSet(setId);
				});
		}

		/// <summary>
		/// 強化を試行する。
		/// </summary>
		/// <param name="targetEquipment">対象とする装備品</param>
		/// <param name="materials">強化に消費する素材品</param>
		/// <returns>強化の成否, 新しく生成された装備品</returns>
		public Operation<Tuple<PowerUpSuccessType, Equipment>> PowerUp(
			Equipment targetEquipment, IEnumerable<CraftMaterial> materials
		)
		{
			// Reduce turns the raw JSON response into the (success type, equipment) pair;
			// materials is enumerated once here for the ids and again below for Consume, so it
			// must yield the same items both times.
			return
				ApiPowerUp(targetEquipment.Id, materials.Select(m => m.Id))
				.Reduce(api => {
					var r = api.Result.Result;

					// 得られた結果をDBに反映
					GameDb.From<Equipment>().Insert(r.Equipment);
					Session.CurrentPlayer.UpdatePlayerInfo(r.PlayerInfo);

					// 消費した素材を側操作
					foreach (var material in materials) {
						// Each material in the sequence is consumed by one locally, whatever the
						// server reports; a material listed twice is sent twice and consumed
						// twice.
						material.Consume(1);
					}

					return Operation<Tuple<PowerUpSuccessType, Equipment>>.Complete(
						Tuple.Create(r.SuccessType, r.Equipment)
					);
				});
		}
		
		/// <summary>
		/// 進化を試行する。
		/// </summary>
		/// <param name="targetEquipment">対象とする装備品</param>
		/// <param name="userConfirmedRisk">
		///   リスクのある素材が必要だという警告をユーザが「OK」したかどうか
		///   （＝リスク回避オプションを送信するかどうか）
		/// </param>
		/// <returns>非同期操作</returns>
		public Operation<Equipment> Evolution(Equipment targetEquipment, bool userConfirmedRisk) {
			// userConfirmedRisk travels to the server as the "risky" form field, "1" or "0".
			return
				ApiEvolution(targetEquipment.Id, userConfirmedRisk)
				.Reduce(api => {
					var result = api.Result.Result;

					// 得られた結果をDBに反映
					// 進化後の装備を挿入
					GameDb.From<Equipment>().Insert(result.NewEquipment);
					Session.CurrentPlayer.UpdatePlayerInfo(result.PlayerInfo);

					// 進化の際に消費された装備を側操作
					foreach (var equipment in result.ConsumedEquipments) {
						// Consumed equipment is removed from the local table by key, using the
						// slim records the server returns.
						GameDb.From<Equipment>().DeleteByKey(equipment.Id);
					}
					foreach (var material in result.ConsumedMaterials) {
						// The server's material records are inserted, rather than counts being
						// deducted locally as PowerUp does.
						GameDb.From<EvolutionMaterial>().Insert(material);
					}
					
					return Operation<Equipment>.Complete(
						result.NewEquipment
					);
				});
		}

		/// <summary>
		/// Returns the first evolution row whose source master id matches the equipment's master
		/// id, or null when none exists.
		/// </summary>
		public EvolutionData GetEvolutionData(Equipment equipment) {
			return (
				from er in GameDb.From<EvolutionData>()
				where er.SourceEquipmentDataId == equipment.Data.Id
				select er
			).FirstOrDefault();
		}

		/// <summary>
		/// 素材所持数を確認し、進化可能かどうかを調べる。
		/// </summary>
		public void CheckEvolutionRequirements(Equipment equipment, out bool canEvolute, out bool hasEnoughCoin, out bool risky, out bool [] materialStates) {
			// The equipment needs an evolution row: a null requirement would throw at CoinCost
			// below. The time-window check at the end also uses this row's start and end.
			var requirement = GetEvolutionData(equipment);

			// コイン所持数を確認する
			var currentCoin = ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin;
			// The coin check seeds both outputs; canEvolute is then narrowed by every material
			// slot and finally by the server-time window.
			canEvolute = hasEnoughCoin = (currentCoin >= requirement.CoinCost);

			materialStates = new bool[5];
			
			// 素材の所持数を確認する
			risky = false;
			for (int i = 0; i < 5; ++i) {
				var materialStatus = CheckEvolutionMaterial(requirement, i);
				// Only NotEnough counts as missing, so a Risky slot still counts as present.
				// Example: statuses OK, Risky, NotEnough, OK, OK give states [true, true, false,
				// true, true], risky true, canEvolute false.
				materialStates[i] = materialStatus != EvolutionMaterialStatus.NotEnough;
				Debug.Log(materialStates[i]);
				risky        = risky        || materialStatus == EvolutionMaterialStatus.Risky;
				canEvolute   = canEvolute   && materialStates[i];
			}

			// 開催期間中以外には、実行できない
			canEvolute = canEvolute
				&& (SessionContext.Current.ServerTime.Now <= requirement.EndDateTime)
				&& (SessionContext.Current.ServerTime.Now >= requirement.StartDateTime);
		}

		/// <summary>
		/// Maps slot index 0–4 onto the matching numbered Type/Amount/Id columns of the evolution
		/// row and grades the player's holdings for that slot.
		/// </summary>
		private EvolutionMaterialStatus CheckEvolutionMaterial(EvolutionData requirement, int index) {
			Dbg.Assert(index >= 0 && index < 5, "Only up to 5 materials are supported");

			EvolutionMaterialType type = EvolutionMaterialType.EvolutionMaterial;
			// With an index outside 0–4 these defaults stay in place, so the material check
			// reports NotEnough unless a held material with id 0 has exactly int.MaxValue.
			int amount = int.MaxValue;
			int id = 0;

			switch (index) {
			case 0:
				type   = requirement.RequiredMaterialType1;
				amount = requirement.RequiredMaterialAmount1;
				id     = requirement.RequiredMaterialId1;
				break;
			case 1:
				type   = requirement.RequiredMaterialType2;
				amount = requirement.RequiredMaterialAmount2;
				id     = requirement.RequiredMaterialId2;
				break;
			case 2:
				type   = requirement.RequiredMaterialType3;
				amount = requirement.RequiredMaterialAmount3;
				id     = requirement.RequiredMaterialId3;
				break;
			case 3:
				type   = requirement.RequiredMaterialType4;
				amount = requirement.RequiredMaterialAmount4;
				id     = requirement.RequiredMaterialId4;
				break;
			case 4:
				type   = requirement.RequiredMaterialType5;
				amount = requirement.RequiredMaterialAmount5;
				id     = requirement.RequiredMaterialId5;
				break;
			}

			switch (type) {
			case EvolutionMaterialType.Equipment:
				// Equipped copies count toward the amount. Risky means there are enough copies but
				// every one is equipped. Example: amount 2 with three copies, two of them
				// equipped, is OK.
				var equips = Session.CurrentPlayer.Equipments.Where(e => e.Data.Id == id).ToList();
				if (equips.Count < amount) {
					return EvolutionMaterialStatus.NotEnough;
				}
				else if (equips.All(e => e.IsEquiped)) {
					return EvolutionMaterialStatus.Risky;
				}
				else {
					return EvolutionMaterialStatus.OK;
				}

			case EvolutionMaterialType.EvolutionMaterial:
				// Only the first stack with the master id is checked, and having no stack at all
				// counts as NotEnough.
				var mat = Session.CurrentPlayer.EvolutionMaterials.FirstOrDefault(m => m.Data.Id == id);
				if (mat == null || mat.Amount < amount) {
					return EvolutionMaterialStatus.NotEnough;
				}
				else {
					return EvolutionMaterialStatus.OK;
				}
			}

			// Any material type other than the two handled counts as satisfied.
			return EvolutionMaterialStatus.OK;
		}

		/// <summary>
		/// 装備品の保護の有無を切り替え、サーバに保存する。
		/// </summary>
		/// <param name="equipment">対象となる装備品</param>
		/// <returns>非同期操作</returns>
		public Operation ToggleEquipmentProtectedStatus(Equipment equipment) {
			// The new flag is computed as !IsProtected twice, once for the request and once in the
			// continuation, so IsProtected must not change in between.
			return
				ApiUpdateProtectedInfo(equipment.Id, !equipment.IsProtected)
				.ContinueWith(_ => equipment.UpdateProtectionStatus(!equipment.IsProtected));
		}

		/// <summary>
		/// 複数の装備品を売る。
		/// </summary>
		/// <param name="equipments">売る装備のコレクション</param>
		/// <returns>非同期操作</returns>
		public Operation SellEquipments(IEnumerable<Equipment> equipments) {
			// Ids are sent as repeated form fields; after the call the player info is refreshed
			// and the same equipments are enumerated again to delete them locally.
			return
				ApiSale(equipments.Select(e => e.Id))
				.ContinueWith(api => {
					var result = api.Result.Result;

					// サーバ側の処理が完了したら、売った装備をDBから削除する
					Session.CurrentPlayer.UpdatePlayerInfo(result.PlayerInfo);
					foreach (var e in equipments) {
						GameDb.From<Equipment>().DeleteByKey(e.Id);
					}
				});
		}
		
		#region API Impl

		/// <summary>
		/// 編成セットの装備を更新する。
		/// </summary>
		/// <param name="set">更新対象の編成</param>
		/// <param name="equipment">操作するアイテムのインスタンス</param>
		/// <param name="value">externalFkの新しい値</param>
		/// <returns>非同期操作</returns>
		private Operation UpdateEquipmentSet(
			EquipmentSet set, Equipment equipment, int value
		)
		{
			// Every slot is sent, with 0 for an empty slot, and only the slot for the equipment's
			// type is replaced. Example: head 10, body empty, foot 30; equipping body item 55
			// sends 10, 55, 30.
			var headId = set.HeadEquipment == null ? 0 : set.HeadEquipment.Id;
			var bodyId = set.BodyEquipment == null ? 0 : set.BodyEquipment.Id;
			var footId = set.FootEquipment == null ? 0 : set.FootEquipment.Id;

			switch (equipment.Data.Type) {
			case EquipmentType.Head: headId = value; break;
			case EquipmentType.Body: bodyId = value; break;
			case EquipmentType.Foot: footId = value; break;
			default:
				// Types other than head, body and foot throw before any request is made.
				throw new ArgumentException(string.Format(
					"Invalid equipment type. ID={0}, MASTER_ID={1}, TYPE={2}",
					equipment.Id,
					equipment.Data.Id,
					(int) equipment.Data.Type
				));
			}

			return
				ApiEquip(set.Id, headId, bodyId, footId)
				.ContinueWith(op => {
					// API呼び出しが成功したら、結果をDBに保存する
					var result = op.Result.Result;

					// Both the changed equipment records and the updated set from the response are
					// written back, so the local tables match the server.
					GameDb.From<Equipment>().InsertRange(result.ChangedEquipments);
					GameDb.From<EquipmentSet>().Insert(result.UpdatedEquipmentSet);
				});
		}

		[UseApi("POST", "/api/closet/equip")] // network
		private Operation<JsonResponse<EquipResult>> ApiEquip(int setId, int headId, int bodyId, int footId) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"set_id" , setId.ToString()},
				{"head_id", headId.ToString()},
				{"body_id", bodyId.ToString()},
				{"foot_id", footId.ToString()},
			}};

			return CallApi(postData).DeserializeAs<EquipResult>();
		}

		/// <summary>
		/// OptIn means only members marked JsonProperty are read; Json.NET fills the private
		/// setters through those attributes.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		class EquipResult {
			[JsonProperty("user_avatar_equipment_set")]
			public EquipmentSet UpdatedEquipmentSet { get; private set; }

			[JsonProperty("user_avatar_equipment")]
			public Equipment[] ChangedEquipments { get; private set; }
		}

		
				/// <summary>
		/// スキル以外の編成セットの装備を更新する。
		/// </summary>
		/// <param name="set">更新対象の編成</param>
		/// <param name="equipment">操作するアイテムのインスタンス</param>
		/// <returns>非同期操作</returns>
		public Operation EquipNoSkill(EquipmentSetNoSkill set, Equipment equipment)
		{
			return UpdateEquipmentSetNoSkill(set, equipment, equipment.Id);
		}
		public Operation TakeOffNoSkill(EquipmentSetNoSkill set, Equipment equipment)
		{
			return UpdateEquipmentSetNoSkill(set, equipment, 0);
		}
		/// <summary>
		/// Same slot logic as UpdateEquipmentSet, but it sends no set id and stores only the
		/// returned no-skill set, not changed equipment.
		/// </summary>
		private Operation UpdateEquipmentSetNoSkill(
			EquipmentSetNoSkill set, Equipment equipment, int value
		)
		{
			var headId = set.HeadEquipment == null ? 0 : set.HeadEquipment.Id;
			var bodyId = set.BodyEquipment == null ? 0 : set.BodyEquipment.Id;
			var footId = set.FootEquipment == null ? 0 : set.FootEquipment.Id;

			switch (equipment.Data.Type) {
			case EquipmentType.Head: headId = value; break;
			case EquipmentType.Body: bodyId = value; break;
			case EquipmentType.Foot: footId = value; break;
			default:
				throw new ArgumentException(string.Format(
					"Invalid equipment type. ID={0}, MASTER_ID={1}, TYPE={2}",
					equipment.Id,
					equipment.Data.Id,
					(int) equipment.Data.Type
				));
			}

			return
				ApiEquipNoSkill(headId, bodyId, footId)
				.ContinueWith(op => {
					// API呼び出しが成功したら、結果をDBに保存する
					var result = op.Result.Result;

					GameDb.From<EquipmentSetNoSkill>().Insert(result.UpdatedEquipmentSet);
				});
		}
  
		[UseApi("POST", "/api/closet/equipNoSkill")] // network
		private Operation<JsonResponse<EquipNoSkillResult>> ApiEquipNoSkill(int headId, int bodyId, int footId) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"head_id", headId.ToString()},
				{"body_id", bodyId.ToString()},
				{"foot_id", footId.ToString()},
			}};

			return CallApi(postData).DeserializeAs<EquipNoSkillResult>();
		}

		[JsonObject(MemberSerialization.OptIn)]
		class EquipNoSkillResult {
			[JsonProperty("user_avatar_no_skill_set")]
			public EquipmentSetNoSkill UpdatedEquipmentSet { get; private set; }
		}



		[UseApi("POST", "/api/closet/update_current_set")] // network
		private Operation ApiUpdateCurrentSet(int setId) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"set_id", setId.ToString()},
			}};

			// No result body is read here; HandleServerError gives back an untyped operation.
			return CallApi(postData).HandleServerError();
		}

		[UseApi("POST", "/api/avatar_equipment/powerup")] // network
		private Operation<JsonResponse<PowerUpResult>> ApiPowerUp(int equipmentId, IEnumerable<int> materials) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"user_avatar_equipment_id", equipmentId.ToString()},
			} };
			foreach (var m in materials) {
				// Each material id is added under the same key, so the body holds one repeated
				// field per id.
				postData.Data.Add("user_powerup_material_id", m.ToString());
			}

			return CallApi(postData).DeserializeAs<PowerUpResult>();
		}

		[JsonObject(MemberSerialization.OptIn)]
		class PowerUpResult {
			[JsonProperty("success_type")]
			public PowerUpSuccessType SuccessType { get; private set; }

			[JsonProperty("user_avatar_equipment")]
			public Equipment Equipment { get; private set; }

			[JsonProperty("user")]
			public PlayerInfo PlayerInfo { get; private set; }
		}
		
		[UseApi("POST", "/api/avatar_equipment/evolution")] // network
		private Operation<JsonResponse<EvolutionResult>> ApiEvolution(int equipmentId, bool risky) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"user_avatar_equipment_id", equipmentId.ToString()},
				{"risky", risky ? "1" : "0"},
			} };

			return CallApi(postData).DeserializeAs<EvolutionResult>();
		}

		[JsonObject(MemberSerialization.OptIn)]
		class EvolutionResult {
			[JsonProperty("user_avatar_equipment")]
			public Equipment NewEquipment { get; private set; }

			[JsonProperty("used_user_avatar_equipment")]
			public EquipmentSlim[] ConsumedEquipments { get; private set; }

			[JsonProperty("used_user_evolution_material")]
			public EvolutionMaterial[] ConsumedMaterials { get; private set; }

			[JsonProperty("user")]
			public PlayerInfo PlayerInfo { get; private set; }
		}

		[UseApi("POST", "/api/avatar_equipment/update_protected_info")] // network
		private Operation ApiUpdateProtectedInfo(int equipmentId, bool isProtected) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"user_avatar_equipment_id", equipmentId.ToString()},
				{"is_protected", isProtected ? "1" : "0"}
			} };

			return CallApi(postData).HandleServerError();
		}

		[UseApi("POST", "/api/avatar_equipment/sale")] // network
		private Operation<JsonResponse<SaleResult>> ApiSale(IEnumerable<int> equipmentIds) {
			var postData = new HttpFormUrlEncodedContent();
			// An empty sequence posts a body with no fields.
			foreach (var i in equipmentIds) {
				postData.Data.Add("user_avatar_equipment_id", i.ToString());
			}

			return CallApi(postData).DeserializeAs<SaleResult>();
		}

		[JsonObject(MemberSerialization.OptIn)]
		class SaleResult {
			[JsonProperty("user")]
			public PlayerInfo PlayerInfo { get; private set; }
		}

		#endregion
		
		/// <summary>
		/// ダイヤを消費する
		/// </summary>
		public Operation DecreaseDiamond(int amount, int process) {
			return
				ApiDecreaseDiamond(amount, process)
				.ContinueWith(api => Session.CurrentPlayer.UpdatePlayerInfo(api.Result.Result.User));
		}

		/// <summary>
		/// 消費スキル回復アイテムの消費
		/// </summary>
		public Operation DecreaseSkillRecover(int amount, int process) {
			return
				ApiDecreaseSkillRecover(amount, process)
				.ContinueWith(api => Session.CurrentPlayer.UpdatePlayerInfo(api.Result.Result.User));
		}

		#region ダイヤ・スキル回復アイテム消費 API Impl

		[UseApi("POST", "/api/item/decrease_diamond")] // network
		private Operation<JsonResponse<DecreaseResult>> ApiDecreaseDiamond(int amount, int process) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"amount" , amount.ToString()},
				{"process", process.ToString()},
			}};

			return CallApi(postData).DeserializeAs<DecreaseResult>();
		}

		[UseApi("POST", "/api/item/decrease_skillrecover")] // network
		private Operation<JsonResponse<DecreaseResult>> ApiDecreaseSkillRecover(int amount, int process) {
			var postData = new HttpFormUrlEncodedContent { Data = {
				{"amount" , amount.ToString()},
				{"process", process.ToString()},
			}};

			return CallApi(postData).DeserializeAs<DecreaseResult>();
		}

		[JsonObject(MemberSerialization.OptIn)]
		class DecreaseResult {
			[JsonProperty("user")]
			public PlayerInfo User { get; private set; }
		}
		
		#endregion
		
		#region 進化
		/// <summary>
		/// Per-slot result of CheckEvolutionMaterial; only NotEnough blocks evolution, while Risky
		/// only raises the risky flag.
		/// </summary>
		private enum EvolutionMaterialStatus
		{
			OK = 0,
			NotEnough = 1,
			Risky = 2
			
		};
		#endregion
	}
} // namespace Solnelix.Models
