"""Stand-in for CollegeHumor (www.collegehumor.com): video pages (/video/, /post/, /embed/) that
carry the videoID or embed a YouTube player, the moogaloop JSON of a video (mp4 and webm files of
two qualities each, or the externalId of a YouTube video), the tag search page and the media."""
import json, urllib.parse
from html import escape
from server import site, catalogue, reply, json_reply, media, matching, by_id

VIDEOS = catalogue('collegehumor')
VIDEOS += [
    {'id': '6912345', 'title': 'Dorm Roommate Argues With Toaster', 'description': 'A breakfast gone wrong.'},
    {'id': '6912346', 'title': 'Professor Loses His Notes', 'description': 'The lecture goes on anyway.', 'embed': 'chProf00346'},
    {'id': '6912347', 'title': 'Dorm Pizza Heist', 'description': 'Nobody leaves the pizza alone.', 'external': 'chPizza0347'},
]
catalogue('youtube').extend({'id': v.get('embed') or v['external'], 'title': v['title'], 'description': v['description']}
                            for v in VIDEOS if 'embed' in v or 'external' in v)


def path(v, kind):
    return '/%s/%s/%s' % (kind, v['id'], v['title'].lower().replace(' ', '-'))


def video(vid):
    return by_id(VIDEOS, vid)


@site('collegehumor.com', 'www.collegehumor.com')
def collegehumor(req):
    parts = urllib.parse.unquote(req.path).strip('/').split('/')
    if parts[0] == 'media':
        return media('collegehumor-' + parts[1].rsplit('.', 1)[0], parts[1].rsplit('.', 1)[1])
    if parts[0] == 'tag' and len(parts) == 3 and parts[2] == 'videos':
        # own videos are linked as posts, YouTube-hosted ones as embeds
        return reply('<html><body>%s</body></html>' % ''.join(
            '<h3><a href="%s">%s</a></h3>' % (path(v, 'embed' if 'embed' in v else 'post'), escape(v['title']))
            for v in matching(VIDEOS, parts[1])))
    if parts[:2] == ['moogaloop', 'video'] and len(parts) == 3 and video(parts[2][:-5]):
        v = video(parts[2][:-5])
        files = {f: {q: 'http://www.collegehumor.com/media/%s-%s.%s' % (v['id'], q[:-8], f)
                     for q in ('high_quality', 'low_quality')} for f in ('mp4', 'webm')}
        return json_reply({'video': dict(files, id=v['id'], title=v['title'], description=v['description'],
                                         externalId=v.get('external'))})
    v = video(parts[1]) if parts[0] in ('video', 'post', 'embed') and len(parts) > 1 else None
    if v:
        player = ('<iframe src="//www.youtube.com/embed/%s" frameborder="0"></iframe>' % v['embed'] if 'embed' in v
                  else '<script>var player = %s;</script>' % json.dumps({'videoID': v['id']}, separators=(',', ':')))
        return reply('<html><head><title>%s</title></head><body>%s</body></html>' % (escape(v['title']), player))
