/*
 * Picks an image for a signature-fit report, either the brand logo or the club-head picture of the
 * club tied to the current shot group, and encodes it in the configured type. The club is found
 * from the shot group's position in the data source's list of groups. That position is used as an
 * index into the club list of the active signature-fit workflow state. When that state is not
 * active or no sprite is found, the inspector's fallback sprites are used.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
	[CreateAssetMenu(fileName = "SignatureFitImageModule-", menuName = "Zenlanix/Reports/Modules/SignatureFitImageModule")]
	public class SignatureFitImageModule : SerializedImageModule
	{
		[SerializeField] private Sprite _sprite;
		[SerializeField] private Sprite _defaultClub;
		[SerializeField] private Sprite _noBrand;
		[SerializeField] private ImageType _imageType;
		[SerializeField] private SignatureFitImageType _signatureFitImageType;
		[SerializeField] private int _signatureFitClubIndex;

		protected override Stream GetImageStream(ModuleDataSource moduleDataSource)
		{
			// Each request overwrites the serialized _sprite. A type not handled below keeps
			// whatever _sprite already holds.
			switch (_signatureFitImageType)
			{
				case SignatureFitImageType.BrandLogo:
					_sprite = _noBrand;

					// The same data source must cast both to SessionDataSource, for the workflow,
					// and to ShotGroupDataSource, for the group.
					var sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
					var workFlowManager = sessionDataSource.AppWorkflow;
					var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
					var shotGroup = shotGroupDataSource.ShotGroup;
					// FindIndex gives -1 when the group is not in ShotGroups, and the clubs lookup
					// below then throws. It also throws when the club list is shorter. Group and
					// club are linked only by position, so both lists must share an order.
					var shotIndex = shotGroupDataSource.ShotGroups.FindIndex(s => Equals(s, shotGroup));
					var workflowState = workFlowManager.GetState() as SignatureFitState;
					if (workflowState != null)
					{
						List<ClubTestingModel> clubs = workflowState.GetClubList();

						PFESpriteController spriteController = new PFESpriteController();

						var clubSprite = spriteController.GetBrandSprite(clubs[shotIndex].clubBrand);

						if (clubSprite != null)
						{
							_sprite = clubSprite;
							Color whiteColor = Color.white;
							Color blackColor = Color.black;
							
							// Recolors each pixel equal to white as black in the brand texture
							// itself, so the change remains on that texture. GetPixel and SetPixel
							// need a readable texture, and Apply uploads the edits.
							for (var y = 0; y < _sprite.texture.height; y++)
							{
								for (var x = 0; x < _sprite.texture.width; x++)
								{
									if (_sprite.texture.GetPixel(x, y) == whiteColor)
									{
										_sprite.texture.SetPixel(x, y, blackColor);
									}
								}
							}

							_sprite.texture.Apply();
						}
						else
						{
							_sprite = _noBrand;
						}
					}

					break;
				
				case SignatureFitImageType.ClubHead:
					
					var sessionClubDataSource = SessionDataSource.TryCast(moduleDataSource);
					var workFlowClubManager = sessionClubDataSource.AppWorkflow;
					var shotGroupClubDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
					var shotClubGroup = shotGroupClubDataSource.ShotGroup;
					// Same position lookup as for the brand logo, with the same -1 and list-length
					// limits.
					var shotClubIndex = shotGroupClubDataSource.ShotGroups.FindIndex(s => Equals(s, shotClubGroup));
					var workflowClubState = workFlowClubManager.GetState() as SignatureFitState;
					if (workflowClubState != null)
					{
						List<ClubTestingModel> clubs = workflowClubState.GetClubList();
						PFESpriteController spriteController = new PFESpriteController();
						var sprite = spriteController.GetClubSpriteByRefId(clubs[shotClubIndex].clubImageId);

						if (sprite == null)
						{
							_sprite = _defaultClub;
						}
						else
						{
							_sprite = sprite;
						}

						// The break sits inside the if. Without a signature-fit state, control
						// falls through to the default club below.
						break;
					}
					
					_sprite = _defaultClub;
					break;
			}
			
			return _sprite.texture.GetMemoryStream(_imageType);
		}

		protected override ImageType GetImageType()
		{
			return _imageType;
		}
		
	}
}
