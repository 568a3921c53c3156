"""Stand-in for ovguide.com, read by the OVGuide extension. OVGuide only points at videos held by
YouTube or Vimeo: a page names the YouTube watch link in a single-quoted script string, or embeds
Vimeo's moogaloop player; the extension hands the video to the YouTube or Vimeo extension, so these
videos are added to those sites' catalogues. The site has no search."""
import re
from server import site, catalogue, reply

VIDEOS = catalogue('ovguide')
VIDEOS += [
    {'id': 'river-otters', 'youtube': 'OvgOtters01', 'title': 'River Otters Holding Hands',
     'description': 'Two otters drift asleep on the water'},
    {'id': 'glacier-timelapse', 'vimeo': '70040101', 'title': 'Glacier Calving Season',
     'description': 'A year of a glacier in one minute'},
]
for _v in VIDEOS:
    catalogue('youtube' if 'youtube' in _v else 'vimeo').append(
        {'id': _v.get('youtube') or _v['vimeo'], 'title': _v['title'], 'description': _v['description']})


@site('ovguide.com', 'www.ovguide.com')
def page(req):
    """/watch/{id}, on either host."""
    v = next((v for v in VIDEOS if req.path.rstrip('/') == '/watch/' + v['id']), None)
    if not v:
        return None
    if 'youtube' in v:
        player = "<script>var videoLink = 'https://www.youtube.com/watch?v=%s';</script>" % v['youtube']
    else:
        player = ('<object><embed src="http://vimeo.com/moogaloop.swf?clip_id=%s" '
                  'type="application/x-shockwave-flash"></embed></object>' % v['vimeo'])
    return reply('<html><head><title>%s - OVGuide</title></head><body>%s</body></html>' % (v['title'], player))
